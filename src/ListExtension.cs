/*
 * Shuffles a list in place by swapping each position with an index drawn at random from the whole
 * list, using a new Random created on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class ListExtension
{
	/// <summary>
	/// 泛型实现洗牌方法 - 算法
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="list"></param>
	public static void Shuffle<T>(this List<T> list)
	{
		System.Random rd = new System.Random();

		int index = 0;

		for (int i = 0; i < list.Count; i++)
		{
			index = rd.Next(0, list.Count);
			if(index != i)
			{
				T tmp = list[i];
				list[i] = list[index];
				list[index] = tmp;
			}
		}
	}
}
