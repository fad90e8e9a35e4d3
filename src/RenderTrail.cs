/*
 * Draws a ribbon trail behind TargetTrans from a mesh it builds itself. FixedUpdate passes the
 * target's world position to UpdatePosList, which appends a point each time the target moves past
 * minQuadLength and drops the oldest ones. AddPos, ChangePos and RemovePos keep recordPosList, the
 * U coordinates in selfUV_X and the edge vertices in verticesWorld in step with one another.
 * OnWillRenderObject calls RenderMesh, which moves the points into the target's local space,
 * reshapes the newest headCount points from the verticesLocal template, and uploads the mesh. Init
 * must run first, as it sizes every array and seeds the point list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RenderTrail : MonoBehaviour
{
	/// <summary>
	/// Never assigned in this class, so it stays 0; Init adds it to headCount.
	/// </summary>
	private int TurnOffset;

	public Transform TargetTrans;

	private Vector3[] verticesWorld;

	private Vector3[] vertices;

	private Vector3[] verticesLocal;

	private int[] indices;

	private Vector2[] uv;

	private Color[] colors;

	private Mesh mesh;

	private const int VertexPerQuad = 2;

	private const int IndicePerQuad = 6;

	/// <summary>
	/// Capacity in points: the vertex, UV and color arrays hold two entries per point, and the
	/// index array holds one quad per adjacent pair of points.
	/// </summary>
	private int QuadNum = 30;

	private List<Vector3> recordPosList;

	private float deltaTime;

	/// <summary>
	/// Seconds a stopped trail takes to pull its oldest point all the way onto the next one.
	/// </summary>
	private float RemainTime = 0.2f;

	/// <summary>
	/// Running U coordinate for each point in recordPosList, with the same length and order.
	/// </summary>
	private List<float> selfUV_X;

	private float uvParam;

	public float Length = 5f;

	public float Width = 2f;

	public float HeadWidth = 2f;

	/// <summary>
	/// 1-based position in selfList, or -1 while disabled; FixedUpdate maps it to batch
	/// ceil(renderIndex / numPerBatch), so 1-5 fall in batch 1 and 6-10 in batch 2.
	/// </summary>
	private int renderIndex = -1;

	/// <summary>
	/// An instance field: Start creates it holding only this component, and OnEnable and OnDisable
	/// add and remove this component.
	/// </summary>
	private List<RenderTrail> selfList;

	private int curBatch;

	private int renderNum;

	private int hasRendered;

	private int curRender;

	private float lastTime;

	/// <summary>
	/// Per-object material instance from Renderer.material, so tint and mask offset changes reach
	/// only this renderer.
	/// </summary>
	private Material selfM;

	private Animator fadeOut;

	private bool isON;

	private int numPerBatch = 5;

	private float lengthFactor = 2f;

	private int offsetCount = 5;

	public int RenderIndex
	{
		set
		{
			renderIndex = value;
		}
	}

	private void Awake()
	{
		selfM = GetComponent<Renderer>().material;
		fadeOut = GetComponent<Animator>();
	}

	private void FixedUpdate()
	{
		if (isON)
		{
			int batchCount = Mathf.CeilToInt(selfList.Count / (float)numPerBatch);
			// curBatch starts at 0, so with a single trail the first two ticks only advance the
			// counters; after that curBatch stays at 1 and the trail updates on every tick.
			if (Mathf.CeilToInt(renderIndex / (float)numPerBatch) == curBatch)
			{
				UpdatePosList(Time.time - lastTime);
			}
			// After Count + 1 ticks the batch moves on, wrapping back to 1 after the last batch.
			hasRendered++;
			if (hasRendered > selfList.Count)
			{
				hasRendered = 0;
				curBatch++;
			}
			if (curBatch > batchCount)
			{
				curBatch = 1;
			}
			// Refreshed on every tick, so the elapsed time passed on covers only the last tick,
			// even for a trail that was skipped.
			lastTime = Time.time;
		}
	}

	/// <summary>
	/// Cached start of the tail shrink; Vector3.zero counts as unset, and UpdatePosList reloads it
	/// in that case.
	/// </summary>
	private Vector3 endPos = Vector3.zero;

	private Vector3 tailPos = Vector3.zero;

	private Vector3 leftPos = Vector3.zero;

	private Vector3 endLeftPos = Vector3.zero;

	private Vector3 endRightPos = Vector3.zero;

	private Vector3 lastPosition = Vector3.zero;

	private int headCount;

	/// <summary>
	/// Start sets this to minQuadLength squared (0.16 by default) for the distance test in
	/// UpdatePosList.
	/// </summary>
	private float sqrMinQuadLength = -1f;

	private float minQuadLength = 0.4f;

	private void Start()
	{
		if (TargetTrans == null)
		{
			TargetTrans = base.transform;
		}
		Init();
		if (selfList == null)
		{
			selfList = new List<RenderTrail>();
		}
		else
		{
			selfList.Clear();
		}
		selfList.Add(this);
		renderIndex = selfList.Count;
		if (fadeOut != null)
		{
			fadeOut.enabled = false;
		}
		Color color = selfM.GetColor("_TintColor");
		color.a = 0.5f;
		selfM.SetColor("_TintColor", color);
		sqrMinQuadLength = minQuadLength * minQuadLength;
		if (!isON)
		{
			isON = true;
		}
	}

	private void OnEnable()
	{
		// selfList is null until Start has run, so the first enable leaves registration to Start,
		// and later enables register again.
		if (selfList != null)
		{
			selfList.Add(this);
			renderIndex = selfList.Count;
			isON = true;
		}
	}

	private void OnDisable()
	{
		if (selfList != null)
		{
			selfList.Remove(this);
			// Renumbers the remaining entries from 1 so that batch numbers stay contiguous.
			for (int i = 0; i < selfList.Count; i++)
			{
				selfList[i].RenderIndex = i + 1;
			}
			renderIndex = -1;
			if (isON)
			{
				isON = false;
			}
		}
	}

	public void FadeOut()
	{
		if (fadeOut != null)
		{
			fadeOut.enabled = true;
			fadeOut.Play("fade_out_2_3");
		}
	}

	private void Init()
	{
		endPos = Vector3.zero;
		endLeftPos = Vector3.zero;
		endRightPos = Vector3.zero;
		tailPos = new Vector3(0f, 0f, 0f);
		leftPos = new Vector3(0f, (0f - HeadWidth) / 2f, 0f);
		recordPosList = new List<Vector3>();
		mesh = GetComponent<MeshFilter>().mesh;
		verticesWorld = new Vector3[QuadNum * VertexPerQuad];
		vertices = new Vector3[QuadNum * VertexPerQuad];
		indices = new int[(QuadNum - 1) * IndicePerQuad];
		uv = new Vector2[QuadNum * VertexPerQuad];
		colors = new Color[QuadNum * VertexPerQuad];
		selfUV_X = new List<float>();
		// U per world unit, chosen so that 29 segments of minQuadLength (0.4) span one U unit:
		// about 0.086 per unit of length.
		uvParam = 1f / (QuadNum - 1) / minQuadLength;
		for (int i = 0; i < QuadNum; i++)
		{
			int vertexIndex = i * 2;
			colors[vertexIndex] = Color.white;
			colors[vertexIndex + 1] = Color.white;
		}
		for (int j = 0; j < indices.Length; j += IndicePerQuad)
		{
			indices[j] = j / 3;
			indices[j + 1] = j / 3 + 2;
			indices[j + 2] = j / 3 + 1;
			indices[j + 3] = j / 3 + 1;
			indices[j + 4] = j / 3 + 2;
			indices[j + 5] = j / 3 + 3;
		}
		headCount = Mathf.RoundToInt(Length / minQuadLength) + TurnOffset;
		// With Length 5 and minQuadLength 0.4 the count rounds to 12 and becomes 13. An odd count
		// lets RenderMesh's first (headCount + 1) / 2 head rows, which sample every second
		// template row, end exactly on the last row (row 2 * 6 = 12).
		if (headCount % 2 == 0)
		{
			headCount++;
		}
		// Template head in target-local space: row k sits k * lengthStep behind the origin, and
		// its half-width grows from HeadWidth / 2 by widthStep per row (no growth by default,
		// because Width equals HeadWidth).
		verticesLocal = new Vector3[headCount * VertexPerQuad];
		float widthStep = (Width - HeadWidth) / headCount;
		float lengthStep = Length / (headCount - 1);
		// Two seed points placed Length behind the target, plus headCount points running from
		// there to the origin, give headCount + 2 points, the minimum RenderMesh needs for its
		// joint index.
		AddPos(TargetTrans.TransformPoint(new Vector3(0f - Length, 0f, 0f)));
		AddPos(TargetTrans.TransformPoint(new Vector3(0f - Length, 0f, 0f)));
		for (int k = 0; k < headCount; k++)
		{
			float halfWidth = (HeadWidth + widthStep * k) / 2f;
			float offset = lengthStep * k;
			verticesLocal[k * 2] = new Vector3(0f - offset, 0f - halfWidth, 0f);
			verticesLocal[k * 2 + 1] = new Vector3(0f - offset, halfWidth, 0f);
			AddPos(TargetTrans.TransformPoint(new Vector3(offset - Length, 0f, 0f)));
		}
	}

	private void UpdatePosList(float deltaTime)
	{
		// The newest point follows the target's origin. A new point is appended only once it lies
		// more than minQuadLength from the point before, and the last two points then stay equal
		// until the target moves on.
		Vector3 vector = TargetTrans.TransformPoint(tailPos);
		ChangePos(vector, recordPosList.Count - 1);
		if (Vector3.SqrMagnitude(vector - recordPosList[recordPosList.Count - 2]) > sqrMinQuadLength)
		{
			AddPos(vector);
		}
		// Once the trail is longer than the seeded head and this object has not moved since the
		// last call, the oldest point and its edge vertices slide toward the next ones. With 0.02
		// s ticks the fraction is 0.1, so ten ticks cover the gap before the point is dropped.
		if (recordPosList.Count > headCount + 2)
		{
			if (base.transform.position == lastPosition)
			{
				if (endPos == Vector3.zero)
				{
					endPos = recordPosList[0];
				}
				if (endLeftPos == Vector3.zero)
				{
					endLeftPos = verticesWorld[0];
				}
				if (endRightPos == Vector3.zero)
				{
					endRightPos = verticesWorld[1];
				}
				float fraction = deltaTime / RemainTime;
				recordPosList[0] += (recordPosList[1] - endPos) * fraction;
				verticesWorld[0] += (verticesWorld[2] - endLeftPos) * fraction;
				verticesWorld[1] += (verticesWorld[3] - endRightPos) * fraction;
				this.deltaTime += deltaTime;
				if (this.deltaTime > RemainTime)
				{
					RemovePos(0);
					this.deltaTime = 0f;
				}
			}
			lastPosition = base.transform.position;
		}
		// Leaves at most QuadNum - 1 points between calls, so the next AddPos still fits in the
		// 60-entry vertex arrays.
		if (recordPosList.Count >= QuadNum)
		{
			RemovePos(0);
		}
	}

	private void AddPos(Vector3 pos)
	{
		// U grows by distance times uvParam, so a 0.4-unit step adds about 0.034.
		if (recordPosList.Count == 0)
		{
			selfUV_X.Add(0f);
		}
		else
		{
			selfUV_X.Add(selfUV_X[selfUV_X.Count - 1] + Vector3.Magnitude(recordPosList[recordPosList.Count - 1] - pos) * uvParam);
		}
		recordPosList.Add(pos);
		ComputeVertex(recordPosList.Count - 1);
	}

	private void ChangePos(Vector3 pos, int index)
	{
		recordPosList[index] = pos;
		ComputeVertex(index);
		// Only this point's U is recomputed from its predecessor, so index must be at least 1
		// here.
		if (recordPosList.Count > 1)
		{
			selfUV_X[index] = selfUV_X[index - 1] + Vector3.Magnitude(recordPosList[index - 1] - pos) * uvParam;
		}
	}

	private void RemovePos(int index)
	{
		selfUV_X.RemoveAt(index);
		recordPosList.RemoveAt(index);
		ReplaceVertex(index);
		// Once the oldest point is dropped, the shrink starts again from the new first point and
		// its vertices.
		if (index == 0)
		{
			endPos = recordPosList[0];
			endLeftPos = verticesWorld[0];
			endRightPos = verticesWorld[1];
		}
	}

	private void RenderMesh()
	{
		Vector3 jointFirst = Vector3.zero;
		Vector3 jointSecond = Vector3.zero;
		float jointU = 0f;
		// joint is the point joining body and head. It needs Count >= headCount + 2, which Init
		// provides.
		int joint = recordPosList.Count - headCount - 1;
		float jointSegment = Vector3.Magnitude(recordPosList[joint] - recordPosList[joint - 1]);
		float headSegment = Vector3.Magnitude(recordPosList[recordPosList.Count - 1] - recordPosList[recordPosList.Count - 2]);
		if (jointSegment == 0f)
		{
			jointSegment = 0.0001f;
		}
		// The joint slides between joint - 1 and joint as the newest segment grows. The 0.0001 floor
		// avoids dividing by zero.
		float t = headSegment / jointSegment;
		jointFirst = TargetTrans.InverseTransformPoint(Vector3.Lerp(verticesWorld[(joint - 1) * 2], verticesWorld[joint * 2], t));
		jointSecond = TargetTrans.InverseTransformPoint(Vector3.Lerp(verticesWorld[(joint - 1) * 2 + 1], verticesWorld[joint * 2 + 1], t));
		jointU = selfUV_X[joint - 1] + (selfUV_X[joint] - selfUV_X[joint - 1]) * t;
		// Head vertices run in a straight line from the template tip to the joint, set by their
		// distance from the newest point.
		Vector3 firstShift = jointFirst - verticesLocal[0];
		Vector3 secondShift = jointSecond - verticesLocal[1];
		Vector3 normalized = (recordPosList[recordPosList.Count - 1] - recordPosList[joint]).normalized;
		// turn.y measures turning against the target's right axis. |y| * 4 is the lerp weight,
		// clamped to 1, pulling one side toward the template.
		Vector3 turn = Vector3.Cross(TargetTrans.TransformDirection(Vector3.right), normalized);
		for (int i = 0; i < recordPosList.Count; i++)
		{
			int vertexIndex = i * 2;
			// Alpha ramps from 0 at the oldest point to 1 at the newest; Count is at least
			// headCount + 2, so the divisor is never zero.
			colors[vertexIndex].a = i / (float)(recordPosList.Count - 1);
			colors[vertexIndex + 1].a = i / (float)(recordPosList.Count - 1);
			// Count - i - 1 counts back from the newest point: below headCount is the head, equal
			// to headCount is the joint, and anything beyond is body.
			if (recordPosList.Count - i - 1 < headCount)
			{
				float headFraction = (recordPosList.Count - i - 1) / (float)headCount;
				vertices[vertexIndex] = firstShift * headFraction + verticesLocal[0];
				vertices[vertexIndex + 1] = secondShift * headFraction + verticesLocal[1];
				float weight = Mathf.Abs(turn.y) * 4f;
				int side = 0;
				Vector3 end = jointFirst;
				// A positive turn.y bends the second (positive-y) edge, otherwise the first edge
				// bends. A |turn.y| of 0.1 gives a weight of 0.4; from 0.25 upward, Lerp clamps
				// the weight and the edge lands on the template point.
				if (turn.y > 0f)
				{
					side = 1;
					end = jointSecond;
				}
				Vector3 templatePoint = Vector3.zero;
				// For headCount 13, distances 0-6 read template rows 0, 2, ..., 12. Distances 7-12
				// move from the last row toward the joint edge in steps of 1/6 (the integer
				// (headCount - 1) / 2), reaching 5/6 at distance 12.
				if (recordPosList.Count - i - 1 < (headCount + 1) / 2)
				{
					templatePoint = verticesLocal[(recordPosList.Count - i - 1) * 2 * 2 + side];
				}
				else
				{
					int step = recordPosList.Count - i - 1 - (headCount + 1) / 2;
					Vector3 lastTemplate = verticesLocal[verticesLocal.Length - 2 + side];
					templatePoint = lastTemplate + (end - lastTemplate) * step / ((headCount - 1) / 2);
				}
				vertices[vertexIndex + side] = Vector3.Lerp(vertices[vertexIndex + side], templatePoint, weight);
				int count = selfUV_X.Count;
				// Head U values are spaced evenly, from jointU at the joint up to the newest
				// point's U.
				float uStep = (selfUV_X[count - 1] - jointU) / headCount;
				float x = selfUV_X[count - 1] - uStep * (count - i - 1);
				uv[vertexIndex] = new Vector2(x, 1f);
				uv[vertexIndex + 1] = new Vector2(x, 0f);
			}
			else if (recordPosList.Count - i - 1 == headCount)
			{
				vertices[vertexIndex] = jointFirst;
				vertices[vertexIndex + 1] = jointSecond;
				uv[vertexIndex] = new Vector2(jointU, 1f);
				uv[vertexIndex + 1] = new Vector2(jointU, 0f);
			}
			else
			{
				// Body vertices are the world-space pairs from ComputeVertex, moved into
				// target-local space.
				vertices[vertexIndex] = TargetTrans.InverseTransformPoint(verticesWorld[vertexIndex]);
				vertices[vertexIndex + 1] = TargetTrans.InverseTransformPoint(verticesWorld[vertexIndex + 1]);
				uv[vertexIndex] = new Vector2(selfUV_X[i], 1f);
				uv[vertexIndex + 1] = new Vector2(selfUV_X[i], 0f);
			}
		}
	}

	private void OnWillRenderObject()
	{
		if (isON)
		{
			RenderMesh();
			// Rebuilt every time this object is rendered. RenderMesh rewrites only the first Count
			// vertex pairs, so later entries keep their earlier values.
			mesh.Clear();
			mesh.vertices = vertices;
			mesh.uv = uv;
			mesh.triangles = indices;
			mesh.colors = colors;
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();
			// The mask texture scrolls with the newest U: a U of 2.0 gives an offset of -0.5.
			selfM.SetTextureOffset("_MaskAll", new Vector2(0f - selfUV_X[selfUV_X.Count - 1] + 1.5f, 0f));
		}
	}

	private void ComputeVertex(int index)
	{
		int vertexIndex = index * 2;
		Vector3 point = recordPosList[index];
		Vector3 prev = point;
		Vector3 next = point;
		if (index > 0)
		{
			prev = recordPosList[index - 1];
		}
		if (index < recordPosList.Count - 1)
		{
			next = recordPosList[index + 1];
		}
		else
		{
			// The newest point takes the target's position as its forward neighbour.
			next = TargetTrans.position;
		}
		// Just after AddPos in UpdatePosList, the new last point's prev and next both equal the
		// target position, so stepping back to index - 2 gives a usable direction.
		if (next == prev && index > 1)
		{
			prev = recordPosList[index - 2];
		}
		Vector3 direction = next - prev;
		// Crossing with world up gives a horizontal perpendicular. If the direction is zero or
		// vertical, the result is zero and both edge vertices fall on the point.
		Vector3 normalized = Vector3.Cross(direction, Vector3.up).normalized;
		verticesWorld[vertexIndex] = point + normalized * (Width * 0.5f);
		verticesWorld[vertexIndex + 1] = point + -normalized * (Width * 0.5f);
	}

	private void ReplaceVertex(int index)
	{
		// Moves entries down by two slots, one point's pair, with index used as a vertex-array
		// position; RemovePos passes only 0, where both numberings agree.
		for (int i = index; i < verticesWorld.Length - 1 - 2; i++)
		{
			verticesWorld[i] = verticesWorld[i + 2];
		}
	}
}
