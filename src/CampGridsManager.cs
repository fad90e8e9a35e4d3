/*
 * A singleton camp grid that reads three radii from configuration, lays out a square grid of
 * 3-unit cells centred on the origin, and sorts cells into rings. Init runs only once because it
 * returns early when globalCells is already set. It must come before the other calls, since the
 * grid counts and radii come from it. The grid visuals are built lazily the first time visibility
 * is set. GetObjArea maps an object's footprint to the set of ring numbers it touches.
 */
using System.Collections.Generic;
using Game.Config;
using Game.GridObject;
using UnityEngine;

public class CampGridsManager : GridsManager
{
    private static Transform gridNode;
    private int buildExternal;
    private int buildMiddle;
    private int buildInterior;

    private static CampGridsManager instance = new CampGridsManager();

	public static CampGridsManager Instance
	{
		get
		{
			return instance;
		}
	}

	public void Init()
	{
		if (null != globalCells)
		{
			return;
		}

		CellSize = 3f;

        buildExternal = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstBuildExternal").value;
        buildMiddle = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstBuildMiddle").value;
        buildInterior = (int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstBuildInterior").value;

		// With buildExternal 10 and CellSize 3, the grid spans -30 to 30 on x and z, giving 20 by
		// 20 cells.
		startPoint = new Vector3(-buildExternal * CellSize, 0, -buildExternal * CellSize);
		var endPoint = new Vector3(buildExternal * CellSize, 0, buildExternal * CellSize);
		GridCntX = (buildExternal * 2);
		GridCntY = (buildExternal * 2);
		InitGridsLayer();
	}

	public void SetGridsVisible(bool isVisible)
	{
		if (null == gridNode)
		{
			GenerateGrids();
		}
		gridNode.gameObject.SetActive(isVisible);
	}

	//Generate grids
	private void GenerateGrids()
	{
		GameObject objModel;
		gridNode = GameObject.Find("GridNode").transform;
		int gridCount = 0;
		for (int i = 0; i < GridCntX; i++)
		{
			// Cell centres sit half a cell in, so with those numbers i=0 gives -30 + 1.5 = -28.5.
			var posX = startPoint.x + i * (CellSize) + (CellSize / 2);
			for (int j = 0; j < GridCntY; j++)
			{
				var posY = startPoint.z + j * (CellSize) + (CellSize / 2);
				objModel = Summoner.AssetManager.LoadGameObjectSync("MapGrid");
                objModel.transform.SetParent(gridNode);
				objModel.transform.position = new Vector3(posX, 0, posY);
				objModel.transform.localScale = new Vector3(CellSize, CellSize, 1);
				gridCount++;
			}
		}
	}

    public HashSet<int> GetObjArea(IGridObject obj)
    {
        var set = new HashSet<int>();
        Pos p = obj.GridPos;
        
        // Turns grid indices into offsets around the centre, with x negated: with buildExternal
        // 10, X 12 gives cX -2 and Y 15 gives cY 5.
        int cX = -(p.X - buildExternal);
        int cY = p.Y - buildExternal;
        for (int i = 0; i < obj.Size.X; i++)
        {
            for (int j = 0; j < obj.Size.Y; j++)
            {
                AddToHashSet(set, GetArea(cX - i,cY + j));
            }
        }
        return set;
    }

    private void AddToHashSet(HashSet<int> areaList,int n)
    {
        if (!areaList.Contains(n))
        {
            areaList.Add(n);
        }
    }

    /// <summary>
    /// Ring 2 lies outside the middle radius, ring 1 between the interior and middle radii, and
    /// ring 0 inside; with middle 6 and interior 3, cX 4 and cY 1 give 1.
    /// </summary>
    private int GetArea(int cX, int cY)
    {
        if (Mathf.Abs(cX) > buildMiddle || Mathf.Abs(cY) > buildMiddle)
        {
            return 2;
        }
        else if (Mathf.Abs(cX) > buildInterior || Mathf.Abs(cY) > buildInterior)
        {
            return 1;
        }
        return 0;
    }
}
