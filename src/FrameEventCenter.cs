/*
 * Runs battle orders by frame: AddOrder stamps each order with the current frame and a rising
 * index and queues it, and PushOrderQueue executes queued orders whose frame equals the current
 * one. Init sets the frame rate, zeroes the frame count and seeds Unity's random generator,
 * passing the seed and later orders to a FrameRecorder when recording. SetRecord swaps in a
 * recorded queue and seed for replay, so it must come after Init, whose seeding would otherwise
 * replace the recorded seed.
 */
using Game.Battle;
using System.Collections.Generic;
using UnityEngine;
using System;

public class FrameEventCenter
{
	private static FrameEventCenter instance;
	public static FrameEventCenter Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new FrameEventCenter();
			}
			return instance;
		}
	}

	private Queue<IBattleOrder> orderQueue = new Queue<IBattleOrder>();

	private uint currentFrame;

	public static byte TargetFrame
	{
		get
		{
			return 30;
		}
	}

    public FrameRecorder recorder;
    private bool isRecord;

    public void SetRecord(FrameRecorder re)
    {
        if(re==null)
        {
            return;
        }
        orderQueue = re.GetOrderQueue();
        UnityEngine.Random.InitState(re.randomSeed);
    }

    public string GetRecordString()
    {
        return recorder.Serialize();
    }

    private uint index;

	public void AddOrder(IBattleOrder order)
	{
		order.Frame = currentFrame;
		// The first index after Clear is 1, since GetIndex increments before returning.
		order.Index = GetIndex();
        orderQueue.Enqueue(order);
        if(isRecord)
        {
            recorder.AddOrder(order);
        }
	}

	public void Init(bool record = false)
	{
		Application.targetFrameRate = TargetFrame;
		this.currentFrame = 0;
		isRecord = record;
        if(record && recorder == null)
        {
            recorder = new FrameRecorder();
        }
		GetSeed();
	}

	private void GetSeed()
	{
		int seed = DateTime.Now.Millisecond;
        if(isRecord)
        {
            recorder.randomSeed = seed;
        }
		UnityEngine.Random.InitState(seed);
	}

	/// <summary>
	/// 每帧更新
	/// </summary>
	public void Update()
	{
		TimeManager.Instance.BattleTime += TimeManager.DeltaTime;
		currentFrame++;
	}

	public void PushOrderQueue()
	{
		while (orderQueue.Count > 0)
		{
			IBattleOrder order = orderQueue.Peek();
			// An order runs only on its exact frame; any other head stops the loop until a later
			// call.
			if (order.Frame == currentFrame)
			{
				order.Excute();
				orderQueue.Dequeue();
			}
			else
			{
				break;
			}
		}
	}

	public void Clear()
	{
		orderQueue.Clear();
        if(recorder!=null)
        {
            recorder.Clear();
        }
		TimeManager.Instance.BattleTime = 0;
		index = 0;
	}

	private uint GetIndex()
	{
		index++;
		return index;
	}
}
