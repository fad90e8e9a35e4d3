/*
 * Runs a material effect on a SkinnedMeshRenderer. Start saves the first and optional second
 * material and shows only BornShipEffect, Update drives its _growValue, and the component then
 * destroys itself, with OnDestroy putting the saved materials back. With disAppear false, the
 * value grows from -1 to 3, then the originals return for a shine phase. Without a renderer every
 * method returns at once.
 */
using UnityEngine;
using Game.Battle;

public class ShipBornEffectBehaviour : MonoBehaviour {
	private float bornTime = -1;
    private Material originalMaterial;
    private Material shineMaterial;
    private Material buildingMaterial;

    private Material[] mArray;
    private SkinnedMeshRenderer mRenderer;
    public bool disAppear = false;

    void Start()
    {
        mRenderer = GetComponent<SkinnedMeshRenderer>();

        if (mRenderer == null)
        {
            return;
        }

        originalMaterial = mRenderer.materials[0];
        if (mRenderer.materials.Length > 1)
        {
            shineMaterial = mRenderer.materials[1];
        }

        buildingMaterial = Summoner.AssetManager.LoadMaterialSync("BornShipEffect");
        mArray = new Material[1];
        mArray[0] = buildingMaterial;
        mRenderer.materials = mArray;
        if (disAppear)
        {
            // disAppear is read only here, moving the timer's start from -1 to 0.
            bornTime = 0;
        }
    }

    void OnDestroy()
    {
        if (mRenderer == null)
        {
            return;
        }

        if (shineMaterial != null)
        {
            mArray = new Material[2];
            mArray[1] = shineMaterial;
        }
        else
        {
            mArray = new Material[1];
        }

        mArray[0] = originalMaterial;
        mRenderer.materials = mArray;
    }
	void Update ()
    {
        if (mRenderer == null)
        {
            return;
        }

        if (!disAppear)
        {
            if (bornTime < 3f)
            {
                mRenderer.materials[0].SetFloat("_growValue", bornTime);
                // bornTime rises by twice DeltaTime, so going from -1 to 3 takes DeltaTime summing
                // to 2, and the shine phase from 3 to 5 takes one more.
                bornTime += 2f * TimeManager.DeltaTime;
            }
            else if (bornTime >= 3f && bornTime < 5f)
            {
                if (mArray[0] != originalMaterial)
                {
                    mArray = new Material[shineMaterial != null ? 2 : 1];
                    if (shineMaterial != null)
                    {
                        mArray[1] = shineMaterial;
                    }
                    mArray[0] = originalMaterial;
                    mRenderer.materials = mArray;
                    if (shineMaterial != null)
                    {
                        mRenderer.materials[1].SetFloat("_growValue", 6f);
                    }
                }
                bornTime += 2f * TimeManager.DeltaTime;
            }
            else
            {
                GameObject.Destroy(this);
            }
        } else
        {
            if (bornTime < 3f)
            {
                if (bornTime <= 2)
                {
                    // Here bornTime rises by one per DeltaTime. Up to 2 the value is four times
                    // bornTime, reaching 8. Between 2 and 2.5 it is left alone. After 2.5 it is 3
                    // minus four times bornTime, for example -7 at 2.5.
                    mRenderer.material.SetFloat("_growValue", bornTime * 4);
                }
                else if (bornTime > 2.5f)
                {
                    mRenderer.material.SetFloat("_growValue", 3 - bornTime * 4);
                }
                bornTime += TimeManager.DeltaTime;
            }
            else
            {
                GameObject.Destroy(this);
            }
        }
	}
}
