/*
 * Runs a scripted carrier air strike inside a battle. It sorts both fleets into carriers and other
 * ships, totals their loaded aircraft, and decides whether an air war happens and of which type.
 * It then launches planes, flies a render-texture camera with the attacking formation, and ends
 * the sequence. Callers pass the fleets to GetAllAircraftCarriers, may query CheckAirWar, then
 * call GetAllHandersByShip, which builds per-carrier hangar data and arms the state machine that
 * UpdateAllShips advances every frame. Plane totals, hangar maps, per-carrier launch data and
 * plane lists are shared by every step, and OnPlaneDeath, subscribed on each launched plane, can
 * end the camera flight early.
 */
using System;
using Game.UI;
using Game.Battle;
using Game.Event;
using UnityEngine;
using Game.Config;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Stage machine driven by UpdateAllShips. Ready and End do nothing there, CreateCamera is entered
/// only from GetAllHandersByShip, and End is reached after EnjoyWar's cleanup.
/// </summary>
public class BattleAirWarManager : Singleton<BattleAirWarManager> {

    public enum WarState{
       WarState_Ready,
       WarState_CreateCamera,
       WarState_SetCamera,
       WarState_WaitTakeOff,
       WarState_TakeOff,
       WarState_Flight_Formation,
       WarState_Move,
       WarState_EnjoyWar,
       WarState_End,
    }

    /// <summary>
    /// Current stage. ResetAllData returns it to Ready, and CheckAirWarEnd reports true only once
    /// it is End.
    /// </summary>
    private WarState state;

    /// <summary>
    /// Code from CheckAirWarType: 1 means the enemy has no aircraft, 2 means our side has none, 3
    /// means our side has attack planes, and 4 means our side has fighters only. Types 1 and 3
    /// follow our planes with left_camera, and types 2 and 4 follow enemy planes with right_camera.
    /// </summary>
    private int airwar_type;

    /// <summary>
    /// Per-side cap on planes sent, split across that side's carriers in GetAllHangers.
    /// </summary>
    private int aircraft_number = 15;

    /// <summary>
    /// Seconds between two launches from one carrier, read from config on each
    /// GetAllAircraftCarriers call.
    /// </summary>
    private float constPlaneInterval;

    /// <summary>
    /// Stage timer, added to at the top of UpdateAllShips and reset to zero when a stage needs to
    /// time itself from its own start.
    /// </summary>
    private float current_time;

    // ship
    private List<IUnitController> self_ships;
    /// <summary>
    /// Non-ShipController units are kept here but skipped by the carrier sort. The ship at index 0
    /// places the cameras and is the camera flight's destination.
    /// </summary>
    private List<IUnitController> enemy_ships;
    /// <summary>
    /// Non-carrier ships, whose weapons UpdateAllShips keeps updating every frame during the air
    /// war.
    /// </summary>
    private List<ShipController> self_other_ships = new List<ShipController>();
    private List<ShipController> enemy_other_ships = new List<ShipController>();
    private List<ShipController> self_aircraft_carriers = new List<ShipController>();
    private List<ShipController> enemy_aircraft_carriers = new List<ShipController>();

    /// <summary>
    /// Per-carrier launch bookkeeping, holding remaining planes per hangar, the launch cap, the
    /// launch count and the cooldown. A carrier appears here only if it has at least one usable
    /// hangar.
    /// </summary>
    private Dictionary<ShipController,AirWarCVShipData> self_CV_datas = new Dictionary<ShipController, AirWarCVShipData>();
    private Dictionary<ShipController,AirWarCVShipData> enemy_CV_datas = new Dictionary<ShipController, AirWarCVShipData>();

    // plane
    private int self_unflighter_number;
    /// <summary>
    /// Count of airborne bombers and torpedo planes per side. TakeOffOnePlane adds to it and
    /// OnPlaneDeath subtracts from it, and it is zeroed when leaving WaitTakeOff.
    /// </summary>
    private int enemy_unflighter_number;
    /// <summary>
    /// Plane totals per weapon type. A key exists only when some slot of that type holds planes, so
    /// an empty dictionary means the side has no aircraft at all.
    /// </summary>
    private Dictionary<EnumWeaponType,int> self_aircraft_number = new Dictionary<EnumWeaponType,int>();
    private Dictionary<EnumWeaponType,int> enemy_aircraft_number = new Dictionary<EnumWeaponType,int>();
    /// <summary>
    /// Hangars per carrier that will launch. The list order matches left_plane_number in the same
    /// carrier's AirWarCVShipData.
    /// </summary>
    private Dictionary<ShipController,List<HangarController>> self_hangers = new Dictionary<ShipController, List<HangarController>>();
    private Dictionary<ShipController,List<HangarController>> enemy_hangers = new Dictionary<ShipController, List<HangarController>>();
    /// <summary>
    /// Planes already launched. OnPlaneDeath removes them, and Formation treats index 0 as the
    /// formation leader.
    /// </summary>
    private List<AircraftController> self_planes = new List<AircraftController>();
    private List<AircraftController> enemy_planes = new List<AircraftController>();

    // camera
    private Camera left_camera;
    /// <summary>
    /// Render textures sized to the UI canvas. They are handed to BattleAirWarUI, which shows what
    /// the two cameras see.
    /// </summary>
    private RenderTexture left_texture;
    private Camera right_camera;
    private RenderTexture right_texture;
    /// <summary>
    /// Horizontal world velocity of the following camera, set from the lead plane's speed and
    /// heading toward the first target ship.
    /// </summary>
    private Vector3 camera_speed = Vector3.zero;
    /// <summary>
    /// Estimated seconds for the lead plane to reach the first target ship at its current speed.
    /// MoveCamera keys its slow-down, particle and end times off this value.
    /// </summary>
    private float fly_time;

    /// <summary>
    /// Returns every list and map to empty and the state to Ready. The unflighter counts are left
    /// as they are, because the WaitTakeOff stage zeroes them.
    /// </summary>
    private void ResetAllData(){
        state = WarState.WarState_Ready;

        self_ships = null;
        enemy_ships = null;
        self_aircraft_carriers.Clear();
        enemy_aircraft_carriers.Clear();


        self_CV_datas.Clear();
        enemy_CV_datas.Clear();
        self_other_ships.Clear();
        enemy_other_ships.Clear();

        self_aircraft_number.Clear();
        enemy_aircraft_number.Clear();
        self_hangers.Clear();
        enemy_hangers.Clear();
        self_planes.Clear();
        enemy_planes.Clear();

        // The cameras are switched off and their references dropped, so a new air war builds fresh
        // ones in CreateWarCamera.
        if(left_camera!=null){
            left_camera.gameObject.SetActive(false);
            left_camera = null;
        }
        left_texture = null;
        if(right_camera!=null){
            right_camera.gameObject.SetActive(false);
            right_camera = null;
        }

        right_texture = null;
    }

    public bool CheckAirWarEnd{
        get{
            if(state == WarState.WarState_End){
                return true;
            }
            return false;
        }
    }

    //获取双方所有航母 战列 
    public void GetAllAircraftCarriers(List<IUnitController> self_ships,List<IUnitController> enemy_ships){
        // The reset must come first, because the fill calls below only append to the per-side
        // lists and maps.
        ResetAllData();
        this.self_ships = self_ships;
        this.enemy_ships = enemy_ships;

        constPlaneInterval = DataCenter.Instance.GetConfigData<ConstConfig>("constPlaneInterval").value;
        GetAircraftCarrierInList(self_ships, self_aircraft_carriers, self_other_ships, self_aircraft_number);
        GetAircraftCarrierInList(enemy_ships, enemy_aircraft_carriers, enemy_other_ships, enemy_aircraft_number);
    }

    /// <summary>
    /// Sorts each ShipController into carriers (Zhanghang or Qinghang) or other ships, and ignores
    /// units of any other type. For carriers it sums planes per weapon type over all slots that
    /// hold a weapon. If BattleTool.Controller.IsRealConsumeAir is true it uses CurrentPlaneNum,
    /// and otherwise CurrentPlaneNumEx. For example, two bomber slots holding 6 and 4 give Bomber =
    /// 10.
    /// </summary>
    private void GetAircraftCarrierInList(List<IUnitController> ships,List<ShipController> aircraft_carriers,List<ShipController> other_ships,Dictionary<EnumWeaponType,int> aircraft_number){
        if(ships != null){
            foreach(var unit in ships){
                if(unit is ShipController){
                    ShipController ship = unit as ShipController;
                    var type = ship.Class;
                    if(type == ShipType.Zhanghang || type == ShipType.Qinghang ){
                        aircraft_carriers.Add(ship);
                        var allSlots = ship.GetAllSlots();
                        foreach (var slot in allSlots)
                        {
                            if(slot.Weapon != null){
                                if(BattleTool.Controller.IsRealConsumeAir){
                                    //计算真实消耗飞机数量
                                    if(slot.CurrentPlaneNum > 0){
                                        // A key is added only for a positive count, which keeps
                                        // the empty-dictionary-means-no-aircraft rule used by
                                        // CheckAirWar.
                                        if(!aircraft_number.ContainsKey(slot.Weapon.Type)){
                                            aircraft_number.Add(slot.Weapon.Type,0);
                                        }
                                        aircraft_number[slot.Weapon.Type] = aircraft_number[slot.Weapon.Type] + slot.CurrentPlaneNum;
                                    }
                                }else{
                                    //计算理论数量
                                        if(slot.CurrentPlaneNumEx > 0){
                                        if(!aircraft_number.ContainsKey(slot.Weapon.Type)){
                                            aircraft_number.Add(slot.Weapon.Type,0);
                                        }
                                        aircraft_number[slot.Weapon.Type] = aircraft_number[slot.Weapon.Type] + slot.CurrentPlaneNumEx;
                                    }
                                }
                                
                            }
                        }
                    }else{
                        other_ships.Add(ship);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns 0 for a weapon type the side does not carry, so the sums below need no key checks.
    /// </summary>
    private int GetAircraftNumberByType(Dictionary<EnumWeaponType,int> aircrafts,EnumWeaponType type){
        int count = 0;
        if(!aircrafts.TryGetValue(type,out count))
            count = 0;
        return count;
    }

    //检查计算是否有空战
    public bool CheckAirWar(){
        bool war = false;
        // 没有航母时
        if(self_aircraft_number.Count == 0 && enemy_aircraft_number.Count == 0){
            war = false;
            // 没有有效飞机
        }else if((self_aircraft_number.Count == 0 && (GetAircraftNumberByType(enemy_aircraft_number,EnumWeaponType.Bomber) + GetAircraftNumberByType(enemy_aircraft_number,EnumWeaponType.TorpedoPlane) == 0))
            || (enemy_aircraft_number.Count == 0 && (GetAircraftNumberByType(self_aircraft_number,EnumWeaponType.Bomber) + GetAircraftNumberByType(self_aircraft_number,EnumWeaponType.TorpedoPlane) == 0))
            ){
            war = false;
        }else{
            war = true;
        }
        return war;
    }

    //检查计算空战类型
    public int CheckAirWarType(){
        // The checks are made in order, so enemy-empty wins over self-empty. Type 4 is reached
        // only when both sides have aircraft but ours has no attack planes. See airwar_type for
        // how each code is used.
        int war_type = 0;
        // 没有航母时
        if(enemy_aircraft_number.Count == 0){
            war_type = 1;
        // 没有航母时
        }else if(self_aircraft_number.Count == 0){
            war_type = 2;
        // 自己没有轰炸机
        }else if(GetAircraftNumberByType(self_aircraft_number,EnumWeaponType.Bomber) + GetAircraftNumberByType(self_aircraft_number,EnumWeaponType.TorpedoPlane) == 0){
            war_type = 4;
        }else{
            war_type = 3;
        }
        return war_type;
    }
    
    //获取所有
    private void GetAllHangers(List<ShipController> shipControllers,Dictionary<ShipController,List<HangarController>> ship_hangers,Dictionary<EnumWeaponType,int> target_hanger_numbers,Dictionary<ShipController,AirWarCVShipData> cv_ship_data){
        // Gathers the launching hangars of each carrier and records their plane counts, then
        // splits the per-side cap of 15 (aircraft_number) across the carriers. Fighters are taken
        // only if the opposing side has any aircraft, which target_hanger_numbers holds. Bombers
        // and torpedo planes are always taken.
        int have_number = 0;
        foreach (var ship in shipControllers)
        {
            List<HangarController> targetHangers = new List<HangarController>();
            List<int> planes = new List<int>();
            var weapons = ship.GetAllWeapons();
            // Reset for each ship, because have_number is declared outside the loop.
            have_number = 0;
            foreach (var weapon in weapons)
            {
                HangarController hanger = weapon as HangarController;
                //判断消耗类型
                if(!BattleTool.Controller.IsRealConsumeAir){
                    // A hangar with no planes, or no profile or slot, is skipped. The same
                    // real-versus-theoretical count choice as in GetAircraftCarrierInList applies
                    // here.
                    if(hanger.WeaponProfile != null && hanger.WeaponProfile.Slot != null && hanger.WeaponProfile.Slot.CurrentPlaneNumEx > 0){
                    switch(weapon.WeaponType){
                        case EnumWeaponType.Fighter:
                            if(target_hanger_numbers.Count > 0){
                                targetHangers.Add(hanger);
                                planes.Add(hanger.WeaponProfile.Slot.CurrentPlaneNumEx);
                                have_number += hanger.WeaponProfile.Slot.CurrentPlaneNumEx;
                            }
                            break;
                        case EnumWeaponType.Bomber:
                        case EnumWeaponType.TorpedoPlane:
                            targetHangers.Add(hanger);
                            planes.Add(hanger.WeaponProfile.Slot.CurrentPlaneNumEx);
                            have_number += hanger.WeaponProfile.Slot.CurrentPlaneNumEx;
                            break;
                        }
                    }
                }else{
                    if(hanger.WeaponProfile != null && hanger.WeaponProfile.Slot != null && hanger.WeaponProfile.Slot.CurrentPlaneNum > 0){
                        switch(weapon.WeaponType){
                        case EnumWeaponType.Fighter:
                            if(target_hanger_numbers.Count > 0){
                                targetHangers.Add(hanger);
                                planes.Add(hanger.WeaponProfile.Slot.CurrentPlaneNum);
                                have_number += hanger.WeaponProfile.Slot.CurrentPlaneNum;
                            }
                            break;
                        case EnumWeaponType.Bomber:
                        case EnumWeaponType.TorpedoPlane:
                            targetHangers.Add(hanger);
                            planes.Add(hanger.WeaponProfile.Slot.CurrentPlaneNum);
                            have_number += hanger.WeaponProfile.Slot.CurrentPlaneNum;
                            break;
                        }
                    }
                }
                
            }
            // Carriers with nothing to launch get no hangar list and no CV data, so the take-off
            // loops never visit them.
            if(targetHangers.Count > 0){
                ship_hangers.Add(ship,targetHangers);
                AirWarCVShipData cvShipData = new AirWarCVShipData ();
                cvShipData.left_plane_number = planes;
                cvShipData.have_number = have_number;
                cv_ship_data.Add(ship,cvShipData);
            }
        }

        // Even split with the remainder going to the first carriers. When a carrier's share
        // exceeds what it holds, the spare goes to the next carriers that still have planes. For
        // example, with 15 planes and 2 carriers, the shares are 8 and 7. If carrier 0 holds 20
        // and carrier 1 holds 3, the caps become 8 and 3 with 4 spare, and carrier 0 then rises to
        // 12.
        int max_ship_number = cv_ship_data.Count;
        if(max_ship_number > 0){
            int average_number = aircraft_number/max_ship_number;
            int normalize_target = aircraft_number%max_ship_number;
            ShipController[] ship_controllers = new ShipController[max_ship_number];
            // The order of dictionary keys sets which carriers receive the remainder and which
            // receive the spare first.
            cv_ship_data.Keys.CopyTo(ship_controllers,0);
            List<AirWarCVShipData> not_max_datas = new List<AirWarCVShipData>();
            int elapse_aircraft_number = 0;
            for (int i = 0; i < max_ship_number; i++)
            {
                var cv = cv_ship_data[ship_controllers[i]];
                var can_be_send = average_number;
                if(i < normalize_target){
                    can_be_send++;
                }
                if(can_be_send < cv.have_number){
                    cv.max_aircraft_number = can_be_send;
                    not_max_datas.Add(cv);
                }else{
                    cv.max_aircraft_number = cv.have_number;
                    elapse_aircraft_number += can_be_send - cv.have_number;
                }
            }
            //后面分配需要的数据
            foreach (var d in not_max_datas)
            {
                // When the spare fits within this carrier's remaining planes, it is all given here
                // and the loop stops. Otherwise the carrier is filled to have_number and the
                // leftover moves on.
                if(d.max_aircraft_number + elapse_aircraft_number < d.have_number){
                    d.max_aircraft_number += elapse_aircraft_number;
                    break;
                }else{
                    elapse_aircraft_number -= d.have_number - d.max_aircraft_number;
                    d.max_aircraft_number = d.have_number;
                }
            }
        }
    }

    //获取所有 航母 母港
    public void GetAllHandersByShip(){
        // Each side's fighter check uses the opposite side's plane totals. This must run after
        // GetAllAircraftCarriers has filled both totals.
        GetAllHangers(self_aircraft_carriers,self_hangers,enemy_aircraft_number,self_CV_datas);
        GetAllHangers(enemy_aircraft_carriers,enemy_hangers,self_aircraft_number,enemy_CV_datas);
        current_time = 0;
        // Only this call arms the state machine. Until it runs, UpdateAllShips only refreshes the
        // UI and the non-carrier ships.
        state = WarState.WarState_CreateCamera;
    }
    //起飞一架飞机
    private int TakeOffOnePlane(List<HangarController> hangers,AirWarCVShipData data,List<AircraftController> planes){
        var hangerIndex = data.current_hanger_index % hangers.Count;
        while(data.left_plane_number[hangerIndex] <= 0){
            data.current_hanger_index ++;
            hangerIndex = data.current_hanger_index % hangers.Count;
        }
        data.left_plane_number[hangerIndex] = data.left_plane_number[hangerIndex] - 1;
        // The index moves past the hangar just used, so the next launch starts from the following
        // hangar. For example, with 3 hangars the launches go 0, 1, 2, 0, and so on.
        data.current_hanger_index ++;
        var hanger = hangers[hangerIndex];
        hanger.AirWarFire();
        planes.Add(hanger.PlaneController);
        data.current_number ++;
        // The plane is subscribed so that its death removes it from the lists. Clear and
        // OnPlaneDeath unsubscribe it.
        hanger.PlaneController.onDeath += OnPlaneDeath;
        switch (hanger.PlaneController.WeaponType)
        {
            case EnumWeaponType.Bomber:
            case EnumWeaponType.TorpedoPlane:
                return 1;
        }
        return 0;
    }

    /// <summary>
    /// Builds the camera for our side, and for the enemy side unless the type is 1, each rendering
    /// into a canvas-sized texture. It then opens BattleAirWarUI with those textures. In type 1,
    /// right_texture stays null after the reset.
    /// </summary>
    public void CreateWarCamera(){
        airwar_type = CheckAirWarType();
        var mCanvas = UIManager.Instance.UICanvas;
        var mCanvasRect = mCanvas.GetComponent<RectTransform>();
        Vector2 ui_size = new Vector2(mCanvasRect.rect.width,mCanvasRect.rect.height);
        // 到达相机设定
        // 主相机
        var main_camera = CameraController.Instance.MainCamera;
        // The main camera's bloom component is copied onto each new camera so that the views
        // match.
        var main_skill = main_camera.GetComponent<BloomAndLensFlares>();
        //到达相机
        if(airwar_type != 1){
                var i_right_Camera = new GameObject("RightCamera");
                right_camera = i_right_Camera.AddComponent<Camera>();
                right_camera.allowHDR = false;
                // A new camera's mask includes every layer, so each subtraction clears one bit:
                // layer 5 (Unity's UI layer) and layer 21. This holds only while the bit is set.
                right_camera.cullingMask -= 1 << 5;
                right_camera.cullingMask -= 1 << 21;
                right_camera.fieldOfView = 40f;
                CopyComponent(main_skill, i_right_Camera);
                // The third argument is a 24-bit depth buffer.
                right_texture = new RenderTexture((int)ui_size.x,(int)ui_size.y,24);
                right_camera.targetTexture = right_texture;
        }
        {
        //己方相机
        var i_left_Camera = new GameObject("LeftCamera");
        left_camera = i_left_Camera.AddComponent<Camera>();
        left_camera.allowHDR = false;
        left_camera.cullingMask -= 1 << 5;
        left_camera.cullingMask -= 1 << 21;
        left_camera.fieldOfView = 40f;
        CopyComponent(main_skill, i_left_Camera);
        left_texture = new RenderTexture((int)ui_size.x,(int)ui_size.y,24);
        left_camera.targetTexture = left_texture;
        }
        // 设定完成
        // 打开UI
        UIManager.Instance.Overlay(UIBase<BattleAirWarUI>.Instance);
        UIBase<BattleAirWarUI>.Instance.SetVisible(true);
        UIBase<BattleAirWarUI>.Instance.SetAirWarType(airwar_type,left_texture,right_texture,ui_size);
        UIBase<BattleUI>.Instance.ShowBattleAirSpeed();
    }

    /// <summary>
    /// Adds a component of the same runtime type and copies its public instance fields by
    /// reflection. Properties and non-public fields are not copied.
    /// </summary>
    private void CopyComponent(Component original, GameObject destination){
        System.Type type = original.GetType ();
        Component copy = destination.AddComponent (type);
        System.Reflection.FieldInfo[] fields = type.GetFields ();
        foreach (FieldInfo field in fields) {
            field.SetValue(copy, field.GetValue(original));
        }
    }

    /// <summary>
    /// Places the camera high and to the side of the first ship, at local (26, 26, 20) for our side
    /// and (-26, 26, 20) for the enemy. It aims at local (0, 0, 20), 20 units ahead of the ship's
    /// origin.
    /// </summary>
    private void SetCPos(List<IUnitController> ships,Camera camera,bool self){
        int target_x = 1;
        if(!self){
            target_x = -1;
        }
        IUnitController cv = ships[0];
        camera.transform.position = cv.UnitTransform.TransformPoint(new Vector3(26 * target_x,26,20));
        camera.transform.LookAt(cv.UnitTransform.TransformPoint(new Vector3(0,0,20)));
    }

    //设置镜头位置
    private void SetCameraPos(){
        //己方
        if(self_ships.Count > 0 && left_camera != null){
            SetCPos(self_ships,left_camera,true);
        }
        // right_camera is null in type 1, so only the left camera is placed then.
        if(enemy_ships.Count > 0 && right_camera != null){
            SetCPos(enemy_ships,right_camera,false);
        }
    }

    //陆续起飞
    private void TakeOffPlane(float delta_time){
        //计算飞机起飞时间
        foreach (var cv in self_CV_datas.Keys)
        {
            //检查剩余飞机
            AirWarCVShipData cv_data = self_CV_datas[cv];
            var hangers = self_hangers[cv];
            if(hangers.Count > 0){
                if(cv_data.current_wait_time <= 0 && cv_data.current_number < cv_data.max_aircraft_number){
                    self_unflighter_number += TakeOffOnePlane(hangers,cv_data,self_planes);
                    cv_data.current_wait_time = constPlaneInterval;
                }
            }
            cv_data.current_wait_time -= delta_time;
        }
        foreach (var cv in enemy_CV_datas.Keys)
        {
            AirWarCVShipData cv_data = enemy_CV_datas[cv];
            var hangers = enemy_hangers[cv];
            if(hangers.Count > 0){
                if(cv_data.current_wait_time <= 0 && cv_data.current_number < cv_data.max_aircraft_number){
                    enemy_unflighter_number += TakeOffOnePlane(hangers,cv_data,enemy_planes);
                    cv_data.current_wait_time = constPlaneInterval;
                }
            }
            cv_data.current_wait_time -= delta_time;
        }
    }

    //直接起飞⻜飞机
    private void TakeOffAllPlane(){
        foreach (var cv in self_CV_datas.Keys)
        {
            AirWarCVShipData cv_data = self_CV_datas[cv];
            var hangers = self_hangers[cv];
            if(hangers.Count > 0){
                while(cv_data.current_number < cv_data.max_aircraft_number){
                    self_unflighter_number += TakeOffOnePlane(hangers,cv_data,self_planes);
                }
            }
        }
        foreach (var cv in enemy_CV_datas.Keys)
        {
            AirWarCVShipData cv_data = enemy_CV_datas[cv];
            var hangers = enemy_hangers[cv];
            if(hangers.Count > 0){
                while(cv_data.current_number < cv_data.max_aircraft_number){
                    enemy_unflighter_number += TakeOffOnePlane(hangers,cv_data,enemy_planes);
                }
            }
        }
    }

    //排列所有飞机到指定位置
    private void Formation(List<AircraftController> planes,List<IUnitController> target_ships,List<AircraftController> target_planes){
        var first_plane = planes[0];
        if(target_ships.Count > 0){
            first_plane.UnitTransform.LookAt(new Vector3(target_ships[0].UnitTransform.position.x,first_plane.UnitTransform.position.y,target_ships[0].UnitTransform.position.z));
        }
        var plane_eulerAngles = first_plane.UnitTransform.eulerAngles;
        float low_y = first_plane.UnitTransform.position.y;
        int current_index = 0;
        int current_line = 0;
        int current_target_index = 0;
        for (int i = 0; i < planes.Count; i++)
        {
            var plane = planes[i];
            // Planes are unparented from their hangar, keeping their world position, so the
            // leader's transform is valid for the offsets below.
            plane.UnitTransform.SetParent(null);
            plane.UnitTransform.eulerAngles = plane_eulerAngles;
            var localPos = Vector3.zero;
            localPos.z -= current_line * 2;
            localPos.x = (current_index - current_line *0.5f) * 3;
            current_index ++;
            if(current_index > current_line){
                current_index = 0;
                current_line++;
            }
            //编队升至同高
            var target_pos = first_plane.UnitTransform.TransformPoint(localPos);
            // Every plane is set to the leader's height, so the formation flies level.
            target_pos.y = low_y;
            switch(plane.WeaponType){
                case EnumWeaponType.Bomber:
                case EnumWeaponType.TorpedoPlane:
                    if(target_ships.Count > 0){
                        // Bombers and torpedo planes are spread round-robin over the target ships,
                        // each carrying one round of ammunition. Fighters all take the first enemy
                        // plane as their target and fly 2 units lower.
                        plane.Target = target_ships[current_target_index % target_ships.Count];
                    }
                    current_target_index ++;
                    plane.AmmoNum = 1;
                    break;
                case EnumWeaponType.Fighter:
                    if(target_planes.Count > 0){
                        plane.Target = target_planes[0];
                    }
                    target_pos.y -= 2;
                    break;
            }
            plane.UnitTransform.position = target_pos;
        }
    }

    //所有飞机集合攻击指定位置
    private void PlaneToFormationPos(){
        //自己飞机到敌人位置
        if(self_planes.Count > 0){
            Formation(self_planes,enemy_ships,enemy_planes);
        }
        //敌方飞机到自己位置
        if(enemy_planes.Count > 0){
            Formation(enemy_planes,self_ships,self_planes);
        }
    }
    

    /// <summary>
    /// Puts the camera 6 units above and 12 units behind the lead plane, widening the view to 60.
    /// It derives the camera velocity and fly_time from the horizontal distance to the first target
    /// ship. For example, 120 units at speed 40 gives fly_time 3.
    /// </summary>
    private void MoveCameraAndGetParam(AircraftController first_cont,Camera camera,List<IUnitController> target_ships){
        camera.fieldOfView = 60;
        camera.transform.position = first_cont.UnitTransform.TransformPoint(new Vector3(0,6,-12));
        camera.transform.LookAt(first_cont.UnitTransform.TransformPoint(new Vector3(0,0,-5)));
        // If there is no target ship, camera_speed and fly_time keep their previous values.
        if(target_ships.Count > 0 && target_ships[0].UnitTransform != null){
            var distance = target_ships[0].UnitTransform.position - first_cont.UnitTransform.position;
            distance.y = 0;
            camera_speed = distance.normalized * first_cont.CurrentSpeed;
            var total_dis = distance.magnitude;
            fly_time = total_dis / camera_speed.magnitude;
        }
    }
    

    //移动镜头到飞机位置
    public void MoveCameraToPlane(){
        // The camera follows the attacking side: enemy planes with right_camera for types 2 and 4,
        // our planes with left_camera for types 1 and 3. The other camera is switched off.
        switch (airwar_type)
        {
            case 2:
            case 4:
                if(enemy_planes.Count > 0){
                    //相机
                    var first_plane_bomber = enemy_planes[0];
                    MoveCameraAndGetParam(first_plane_bomber,right_camera,self_ships);
                    //关掉封闭相机
                    if(left_camera != null){
                        left_camera.gameObject.SetActive(false);
                    }
                }
                break;
            case 1:
            case 3:
                if(self_planes.Count > 0){
                    //相机设定
                    var first_plane_bomber = self_planes[0];
                    MoveCameraAndGetParam(first_plane_bomber,left_camera,enemy_ships);
                    if(right_camera != null){
                        right_camera.gameObject.SetActive(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Moves the following camera in three phases against current_time. It moves at full speed
    /// until 3 s before fly_time, then at 0.7 speed while sinking 2 units a second until fly_time,
    /// then at 0.3 speed. For example, with fly_time 10, the slowdown starts at 7 and the 0.3 phase
    /// at 10. The transit particle fires on every frame after 12.5, and the sequence ends at 13.
    /// </summary>
    private void MoveCamera(float delta_time){
        var distance = camera_speed * delta_time;
        if(current_time < fly_time - 3){
            //飞机直线飞行
        }else if(current_time > fly_time){
            //机枪扫射慢速度飞行
            distance = camera_speed * delta_time * 0.3f;
        }else{
            //飞机靠近时慢速下飞
            distance = camera_speed * delta_time * 0.7f;
            distance += Vector3.down * delta_time * 2;
        }

        //使用主相机工具
        if(current_time > fly_time + 2.5f){
            ShowTransitParticle();
        }
        if(current_time > fly_time + 3){
            // current_time is reset here, but the camera still moves once more this frame.
            ChangeToEnjoyWar();
        }


        switch (airwar_type)
        {
            case 2:
            case 4:
                right_camera.transform.Translate(distance,Space.World);
                break;
            case 1:
            case 3:
                left_camera.transform.Translate(distance,Space.World);
                break;
        }
    }

    /// <summary>
    /// Also reached from OnPlaneDeath once the followed side has no attack planes left in the air.
    /// The next UpdateAllShips call cleans up.
    /// </summary>
    private void ChangeToEnjoyWar(){
        current_time = 0;
        state = WarState.WarState_EnjoyWar;
    }

    /// <summary>
    /// Unsubscribes every remaining plane first, so later deaths no longer reach this manager. The
    /// UI unload and data reset run only while BattleAirWarUI is visible, so a repeated call after
    /// the first one skips them.
    /// </summary>
    public void Clear(){
        foreach (var plane in self_planes)
        {
            plane.onDeath -= OnPlaneDeath;
        }
        foreach (var plane in enemy_planes)
        {
            plane.onDeath -= OnPlaneDeath;
        }
        if(UIBase<BattleAirWarUI>.Instance.IsVisible){
            UIBase<BattleAirWarUI>.Instance.Clear();
            UIBase<BattleAirWarUI>.Instance.UnLoad();
            ResetAllData();
        }
        UIBase<BattleUI>.Instance.CloseBattleAirSpeed();
    }

    /// <summary>
    /// Returns 1 only when the plane was in this list and is a bomber or torpedo plane. Calling it
    /// on both side lists therefore lowers just the owner's count.
    /// </summary>
    private int RemovePlane(AircraftController air_controller,List<AircraftController> planes){
        if(planes.Contains(air_controller)){
            planes.Remove(air_controller);
            switch(air_controller.WeaponType){
                case EnumWeaponType.Fighter:
                    return 0;
                case EnumWeaponType.Bomber:
                case EnumWeaponType.TorpedoPlane:
                    return 1;
            }
        }
        return 0;
    }

    //有飞机掉血死掉
    private void OnPlaneDeath(IUnitController controller){
        AircraftController air_controller = controller as AircraftController;
        air_controller.onDeath -= OnPlaneDeath;
        self_unflighter_number -= RemovePlane(air_controller,self_planes);
        enemy_unflighter_number -= RemovePlane(air_controller,enemy_planes);
        switch (airwar_type)
        {
            case 2:
            case 4:
                if(enemy_unflighter_number <= 0){
                    ChangeToEnjoyWar();
                }
                break;
            case 1:
            case 3:
                if(self_unflighter_number <= 0){
                    ChangeToEnjoyWar();
                }
                break;
        }
    }

    /// <summary>
    /// Runs one step of the stage machine, then refreshes the air-war UI and keeps every
    /// non-carrier ship firing. CreateCamera, SetCamera, Flight_Formation and EnjoyWar each last a
    /// single frame. WaitTakeOff lasts 2 s and TakeOff lasts 4 s.
    /// </summary>
    public void UpdateAllShips(float delta_time){
        current_time += delta_time;
        switch(state){
            case WarState.WarState_CreateCamera:
                CreateWarCamera();
                // The scene border is hidden for the whole sequence and shown again in the
                // EnjoyWar stage.
                HideLimitObj();
                state = WarState.WarState_SetCamera;
                break;
            case WarState.WarState_SetCamera:
                SetCameraPos();
                // The timer is reset here so that WaitTakeOff measures its 2 s from the camera
                // setup.
                current_time = 0;
                state = WarState.WarState_WaitTakeOff;
                ShowAirBattleDialogUI();
                break;
            case WarState.WarState_WaitTakeOff:
                if(current_time >= 2){
                    current_time = 0;
                    //拉远镜头
                    UIBase<BattleAirWarUI>.Instance.MoveRawImage();
                    state = WarState.WarState_TakeOff;
                    // The attack-plane counts start at zero for each take-off, because
                    // ResetAllData does not clear them.
                    self_unflighter_number = 0;
                    enemy_unflighter_number = 0;
                }
                break;
            case WarState.WarState_TakeOff:
                TakeOffPlane(delta_time);
                // current_time is not reset on entering TakeOff, so this 4 s counts from the end
                // of WaitTakeOff.
                if(current_time >= 4){
                    state = WarState.WarState_Flight_Formation;
                }
                break;
            case WarState.WarState_Flight_Formation:
                UIBase<BattleAirWarUI>.Instance.CloseMove();
                // The order matters: every plane must be launched before the formation, and the
                // formation must be set before the camera reads the lead plane's position and
                // speed.
                TakeOffAllPlane();
                PlaneToFormationPos();
                MoveCameraToPlane();
                current_time = 0;
                state = WarState.WarState_Move;
                ShowAriNumUI();
                break;
            case WarState.WarState_Move:
                MoveCamera(delta_time);
                break;
            case WarState.WarState_EnjoyWar:
                Clear();
                ShowLimitObj();
                state = WarState.WarState_End;
                break;
        }
        //刷新计时器
        UIBase<BattleAirWarUI>.Instance.OnUpdate(delta_time);


        //除空母以外战舰处理
        foreach (var ship in self_other_ships)
        {
            ship.WeaponUpdate(); 
        }
        foreach (var ship in enemy_other_ships)
        {
            ship.WeaponUpdate();
        }

    }

    /// <summary>
    /// Chooses the last carrier in our ship list and has it say the air-battle dialogue line.
    /// Without any carrier on our side, no dialogue is shown.
    /// </summary>
    private void ShowAirBattleDialogUI(){
        IUnitController sendShip = null;
        foreach (var ship in self_ships)
        {
            if(ship is ShipController){
                ShipController castShip = ship as ShipController;
                if(castShip.Class == ShipType.Zhanghang || castShip.Class == ShipType.Qinghang){
                    sendShip = castShip;
                }
            }
        }
        if(sendShip != null){
            UIBase<BattleUI>.Instance.FirstOnFire = false;
            BattleDialogueUI.Instance.ReciveDialogue(sendShip,BattleDialogueUI.DialogueState.AriBattle);
        }
    }

    /// <summary>
    /// Switches the battle UI to its air-battle mode and sends RefreshPlanesNumber so that
    /// listeners can update the plane counts.
    /// </summary>
    private void ShowAriNumUI(){
        UIBase<BattleUI>.Instance.AirState = BattleUI.BattleAirState.BattleAir;
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.RefreshPlanesNumber);
    }

    //隐藏边框
    private void HideLimitObj(){
        // Looks up the border under the scene root named CampRoot and hides it during the air war.
        var scene = GameObject.Find("CampRoot").transform;
        if(scene != null){
            var border = scene.Find("Scene_Root/Border");
            border.gameObject.SetActive(false);
        }else{
            Debug.LogError("Scene maybe error");
        }
    }

    //显示边框
    private void ShowLimitObj(){
        // Reverses HideLimitObj over the same path, when the EnjoyWar stage finishes the air war.
        var scene = GameObject.Find("CampRoot").transform;
        if(scene != null){
            var border = scene.Find("Scene_Root/Border");
            border.gameObject.SetActive(true);
        }else{
            Debug.LogError("Scene maybe error");
        }
    }

    //显示传送粒子
    private void ShowTransitParticle(){
        // Forwarded to BattleUI. MoveCamera calls it on every frame from fly_time + 2.5 until the
        // flight ends.
        UIBase<BattleUI>.Instance.ShowTransitParticle();
    }
}
