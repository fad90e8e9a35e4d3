/*
 * Manages the mount points of a single ship weapon slot and the weapon models shown on them. A
 * main slot has one mount, while any other slot has a left and right pair, and one model instance
 * is loaded for each mount. CreateWeapoon and DestroyWeapon build and tear down the displayed
 * weapon along with its model and skin material. Select and DeSelect lay a temporary preview over
 * the slot by hiding its children and adding objects named "Select". ToChangeWeaponSlot compares
 * the displayed weapon against the profile's WeaponSlot to describe a pending change.
 */
using Game.Config;
using System.Collections.Generic;
using UnityEngine;

public class CacheWeaponSlot
{
    private int slotId;
    private WeaponSlot weaponSlot;
    /// <summary>
    /// The weapon displayed in this slot, which can differ from weaponSlot.Weapon until the owner
    /// applies or revokes the changes; null means the slot shows nothing.
    /// </summary>
    private WeaponProfile weapon;
    private GameObject warShipGO;
    private WarShipProfile warShip;
    /// <summary>
    /// One or two mount objects, depending on IsMain, and every loop over models uses this length.
    /// </summary>
    private GameObject[] slotGOs;
    /// <summary>
    /// The weapon being previewed, which DeSelect needs so it can unload that weapon's model.
    /// </summary>
    private WeaponProfile selectWeapon;
    private bool isSelecting;
    public CacheWeaponSlot(int slotId,WeaponSlot weaponSlot, GameObject warShipGO,WarShipProfile warShip)
    {
        this.warShipGO = warShipGO;
        this.warShip = warShip;
        this.slotId = slotId;
        this.weaponSlot = weaponSlot;
        // Mount names are built from Pos, so Pos 3 yields "arms_m_003" for a main slot and
        // "zygomorphic_003/l_003" plus "zygomorphic_003/r_003" for a paired slot. If a name is
        // missing, Find returns null and the .gameObject access throws.
        if (weaponSlot.IsMain)
        {
            slotGOs = new GameObject[1] { warShipGO.transform.Find("arms_m_00"+ weaponSlot.Pos).gameObject };
        }
        else
        {
            slotGOs = new GameObject[2] { warShipGO.transform.Find("zygomorphic_00"+ weaponSlot.Pos+"/l_00"+weaponSlot.Pos).gameObject, warShipGO.transform.Find("zygomorphic_00" + weaponSlot.Pos + "/r_00" + weaponSlot.Pos).gameObject };
        }
    }

    public GameObject[] SlotGOs
    {
        get
        {
            return slotGOs;
        }
    }

    public int SlotId 
    {
        get 
        {
            return slotId;
        } 
    }

    public WeaponSlot WeaponSlot 
    {
        get 
        {
            return weaponSlot;
        } 
    }

    public WeaponProfile Weapon 
    {
        get 
        {
            return weapon;
        } 
    }

    /// <summary>
    /// Gives the first mount's position in the ship's local space, which is the value
    /// CacheWarShip's GetTop and GetBotton compare by z.
    /// </summary>
    public Vector3 InsverseTransformPoint()
    {
        return warShipGO.transform.InverseTransformPoint(slotGOs[0].transform.position);
    }

    /// <summary>
    /// Returns true for the aircraft types, meaning fighters, bombers and torpedo planes, and false
    /// for null.
    /// </summary>
    private bool IsAir(WeaponProfile weapon) 
    {
        if (weapon == null)
        {
            return false;
        }
        if (weapon.Type == EnumWeaponType.Fighter || weapon.Type == EnumWeaponType.Bomber || weapon.Type == EnumWeaponType.TorpedoPlane)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears the current weapon before anything else, so a null argument simply empties the slot.
    /// Aircraft keep their own material, while every other weapon gets a material chosen by the
    /// ship skin.
    /// </summary>
    public void CreateWeapoon(WeaponProfile weapon)
    {
        DestroyWeapon();
        this.weapon = weapon;
        if (weapon != null)
        {
            bool isAir = weapon != null && (weapon.Type == EnumWeaponType.Fighter || weapon.Type == EnumWeaponType.Bomber || weapon.Type == EnumWeaponType.TorpedoPlane);

            List<GameObject> objs = LoadWeapon(weapon,slotGOs.Length);
            Material mat = null;
            if (!isAir)
            {
                mat = LoadWeaponMaterial(weapon.FigureId, warShip);
            }
            // LoadWeapon returns one object per mount, so objs can be indexed with the mount
            // index. An empty or null result is logged instead of placed.
            if (objs!=null&&objs.Count > 0) 
            {
                for (int i = 0; i < slotGOs.Length; i++)
                {
                    objs[i] = InstantiateWeapon(slotGOs[i], objs[i], weapon);
                    if (objs[i] != null && mat != null)
                    {
                        objs[i].GetComponent<MeshRenderer>().material = mat;
                    }
                }
            } 
            else 
            {
                UDebug.LogError("Type : "+ weapon.Type+" ModelPath : "+weapon.Name);
            }
        }
    }

    /// <summary>
    /// Removes any child whose name contains "center_uv" before attaching the model at the mount's
    /// origin. Unity's Destroy is deferred, so the children keep their indices while the loop runs.
    /// </summary>
    private GameObject InstantiateWeapon(GameObject slotGO, GameObject weaponGO, WeaponProfile weapon)
    {
        if (weaponGO == null)
        {
            return null;
        }
        if (slotGO.transform.childCount != 0)
        {
            for (int i = 0; i < slotGO.transform.childCount; i++)
            {
                if (slotGO.transform.GetChild(i).name.Contains("center_uv")) 
                {
                    GameObject.Destroy(slotGO.transform.GetChild(i).gameObject);
                }
            }
        }
        weaponGO.transform.parent = slotGO.transform;
        weaponGO.transform.localPosition = Vector3.zero;
        weaponGO.transform.localRotation = Quaternion.identity;
        weaponGO.transform.localScale = GetWeaponScale(weapon.Size);
        return weaponGO;
    }

    /// <summary>
    /// Synchronously loads count copies of the weapon's figure model. A count of zero or less is
    /// logged and gives an empty list.
    /// </summary>
    private List<GameObject> LoadWeapon(WeaponProfile weapon, int count)
    {
        if (weapon == null)
        {
            return null;
        }
        if (count <= 0)
        {
            UDebug.LogError("武器槽数小于0为,请检查,武器为" + weapon.Name);
        }

        WeaponFigureConfig config = DataCenter.Instance.GetConfigData<WeaponFigureConfig>(weapon.FigureId);
        List<GameObject> objs = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            objs.Add(Summoner.AssetManager.LoadGameObjectSync(config.weaponModel));
           
        }
        return objs;
    }

    /// <summary>
    /// The path joins the first five characters of the figure model path with the ship skin model
    /// name, for example "abcde_gun" and "ship01" give "abcdeship01". A model path shorter than
    /// five characters throws.
    /// </summary>
    private Material LoadWeaponMaterial(int weaponFigureId, WarShipProfile profile)
    {
        WeaponFigureConfig config = DataCenter.Instance.GetConfigData<WeaponFigureConfig>(weaponFigureId);
        string path = config.weaponModel.Substring(0, 5) + profile.ShipSkinHModel;
        Material mat = Summoner.AssetManager.LoadMaterialSync(path);
        return mat;
    }

    private void UnLoadWeapon(WeaponProfile weapon)
    {
        if (weapon == null)
        {
            return;
        }
        WeaponFigureConfig config = DataCenter.Instance.GetConfigData<WeaponFigureConfig>(weapon.FigureId);
        Summoner.AssetManager.Unload(config.weaponModel);
    }

    private void UnLoadWeaponMaterial(int weaponFigureId,WarShipProfile profile)
    {
        WeaponFigureConfig config = DataCenter.Instance.GetConfigData<WeaponFigureConfig>(weaponFigureId);
        // Builds the unload path in the same form as LoadWeaponMaterial.
        string path = config.weaponModel.Substring(0, 5) + profile.ShipSkinHModel;
        Summoner.AssetManager.Unload(path);
    }

    /// <summary>
    /// Destroys every child of every mount, back to front, including any preview. It then releases
    /// the assets that CreateWeapoon loaded, unloading the material only for non-aircraft to match
    /// the load, and finally ends any selection through DeSelect.
    /// </summary>
    public void DestroyWeapon()
    {
        for (int i = 0; i < slotGOs.Length; i++)
        {
            var childCount = slotGOs[i].transform.childCount;
            for (int j = childCount - 1; j >= 0; j--)
            {
                UnityEngine.Object.Destroy(slotGOs[i].transform.GetChild(j).gameObject);
            }
        }
        if (weapon != null)
        {
            bool isAir = weapon != null && (weapon.Type == EnumWeaponType.Fighter || weapon.Type == EnumWeaponType.Bomber || weapon.Type == EnumWeaponType.TorpedoPlane);
            if (!isAir)
            {
                UnLoadWeaponMaterial(weapon.FigureId,warShip);
            }
            UnLoadWeapon(weapon);
        }
        weapon = null;

        DeSelect();
    }

    /// <summary>
    /// Sizes 2 and 4 scale the model by 1.5 on every axis, and all other sizes keep unit scale.
    /// </summary>
    public Vector3 GetWeaponScale(int size)
    {
        Vector3 weaponScale = Vector3.one;
        switch (size)
        {
            case 2:
            case 4:
                weaponScale = weaponScale * 1.5f;
                break;
            default:
                break;
        }
        return weaponScale;
    }

    /// <summary>
    /// CurrentWeaponId comes from the profile slot and TargetWeaponId from the displayed weapon,
    /// with 0 standing for empty. For example, profile weapon 101 with nothing displayed gives 101
    /// → 0. Matching weapons, or two empty sides, give null unless includeNoChange is set.
    /// </summary>
    public ChangeWeaponSlot ToChangeWeaponSlot(bool includeNoChange)
    {
        ChangeWeaponSlot csw = null;
        if (weaponSlot.Weapon != null)
        {
            if (weapon != null)
            {
                if (weaponSlot.Weapon != weapon)
                {
                    csw = new ChangeWeaponSlot();
                    csw.SlotId = this.slotId;
                    csw.CurrentWeaponId = weaponSlot.Weapon.InstanceId;
                    csw.TargetWeaponId = weapon.InstanceId;
                    return csw;
                }
                else
                {
                    if (includeNoChange)
                    {
                        csw = new ChangeWeaponSlot();
                        csw.SlotId = this.slotId;
                        csw.CurrentWeaponId = weaponSlot.Weapon.InstanceId;
                        csw.TargetWeaponId = weapon.InstanceId;
                        return csw;
                    }
                    else 
                    {
                        return null;
                    }
                }
            }
            else
            {
                csw = new ChangeWeaponSlot();
                csw.SlotId = this.slotId;
                csw.CurrentWeaponId = weaponSlot.Weapon.InstanceId;
                csw.TargetWeaponId = 0;
                return csw;
            }
        }
        else
        {
            if (weapon != null)
            {
                csw = new ChangeWeaponSlot();
                csw.SlotId = this.slotId;
                csw.CurrentWeaponId = 0;
                csw.TargetWeaponId = weapon.InstanceId;
                return csw;
            }
            else
            {
                if (includeNoChange)
                {
                    csw = new ChangeWeaponSlot();
                    csw.SlotId = this.slotId;
                    csw.CurrentWeaponId = 0;
                    csw.TargetWeaponId = 0;
                    return csw;
                }
                else 
                {
                    return null;
                }
            }
        }
    }

    /// <summary>
    /// A null weapon still hides the slot's children without adding a preview, and because
    /// isSelecting is set, DeSelect will show them again.
    /// </summary>
    public void Select(WeaponProfile weapon)
    {
        DeSelect();

        selectWeapon = weapon;
        isSelecting = true;
        Material mat = Summoner.AssetManager.LoadMaterialSync("centre_uv");
        List<GameObject> objs = LoadWeapon(weapon,this.slotGOs.Length);
       
        for (int i = 0; i < slotGOs.Length; i++)
        {
            // Old preview objects are destroyed and all other children, including the real weapon,
            // are hidden so that only the preview shows.
            for (int j = slotGOs[i].transform.childCount-1; j >=0 ; j--)
            {
                if (slotGOs[i].transform.GetChild(j).transform.gameObject.name == "Select") 
                {
                    GameObject.Destroy(slotGOs[i].transform.GetChild(j).transform.gameObject);
                }
                else
                {
                    slotGOs[i].transform.GetChild(j).transform.gameObject.SetActive(false);
                }
               
            }
            if(objs!=null)
            {
                objs[i] = InstantiateWeapon(slotGOs[i], objs[i], weapon);
                if (objs[i] != null)
                {
                    objs[i].GetComponent<MeshRenderer>().material = mat;
                    objs[i].name = "Select";
                }
            }
        }

    }

    /// <summary>
    /// Runs only while a preview is active, which lets DestroyWeapon call it every time. It removes
    /// the "Select" objects, reactivates the hidden children, and unloads the preview model and the
    /// shared "centre_uv" material that Select loaded.
    /// </summary>
    public void DeSelect()
    {
        if(isSelecting)
        {
            for (int i = 0; i < slotGOs.Length; i++)
            {
                for (int j = slotGOs[i].transform.childCount - 1; j >= 0; j--)
                {
                    if (slotGOs[i].transform.GetChild(j).transform.gameObject.name == "Select")
                    {
                        GameObject.Destroy(slotGOs[i].transform.GetChild(j).transform.gameObject);
                    }
                    else
                    {
                        slotGOs[i].transform.GetChild(j).transform.gameObject.SetActive(true);
                    }

                }
            }
            UnLoadWeapon(selectWeapon);
            Summoner.AssetManager.Unload("centre_uv");
            selectWeapon = null;
            isSelecting = false;
        }
      

    }

}
