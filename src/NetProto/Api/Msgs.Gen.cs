/*
 * Assigns a fixed int code to each message kind in the single enum ENetMsgId, which has no
 * behaviour of its own, so all the meaning lives in the numbers and names. Members are laid out in
 * blocks, many of which run request, success reply and failure reply at consecutive values, mixed
 * with lone members named _notify, _sync or _resp. Every member has an explicit initializer, so
 * declaration order never affects a value, and the blocks are not listed in numeric order: 4001
 * follows 30006 and 1416 follows 4008. All values are distinct, so converting a number back to a
 * member name is never ambiguous.
 */
namespace NetProto.Api
{
    /// <summary>
    /// The explicit int base fixes the underlying type, so (int)ENetMsgId.user_login_req gives 10
    /// and (ENetMsgId)10 gives the member back. Casting a number that no member holds, such as 2,
    /// still compiles and runs, but the result's ToString is just "2" and Enum.IsDefined returns
    /// false for it. Enum.GetValues lists these members in ascending numeric order, not in the
    /// order they are declared here.
    /// </summary>
    public enum ENetMsgId : int
    {
        /// <summary>
        /// Zero is also default(ENetMsgId), so a field or array slot of this type that was never
        /// assigned reads as heart_beat_req. Code cannot tell an unset id from a real
        /// heart_beat_req by its value alone.
        /// </summary>
        heart_beat_req                                          = 0,
        heart_beat_ack                                          = 1,

        /// <summary>
        /// Values 2 to 9 hold no member. This block runs 10, 11, 12 as request, success reply and
        /// failure reply, the three-step layout that many later blocks repeat with other starting
        /// numbers.
        /// </summary>
        user_login_req                                          = 10,
        user_login_succeed_ack                                  = 11,
        user_login_faild_ack                                    = 12,
        client_error_ack                                        = 13, // 客户端出错
        /// <summary>
        /// The auto_reg triple occupies 14 to 16, and client_error_ack sits at 13 on its own. The
        /// login triple therefore ends at 12 and does not share numbering with the registration
        /// triple.
        /// </summary>
        auto_reg_req                                            = 14,    // 姐姐你好，请帮我注册一个账号
        auto_reg_succeed_ack                                    = 15,
        auto_reg_faild_ack                                      = 16,
        /// <summary>
        /// The sequence jumps from 16 to 30, so 17 to 29 hold no member, and a cast such as
        /// (ENetMsgId)20 yields an unnamed value.
        /// </summary>
        get_seed_req                                            = 30,    // 请求获取随机种子
        get_seed_ack                                            = 31,    // 随机种子：内容为base64转码的字符串
        lansavex_use_login_req                                     = 32,    // 请求使用加载登录协议
        test_login_req                                          = 33,    // 请求用测试登录方式登录
        token_login_req                                         = 34,    // 请求使用token登录
        /// <summary>
        /// The reply for token_login_req at 34 is the very next value, 35. It ends in _ask rather
        /// than _ack, so code that finds replies by the _ack suffix would not match it.
        /// </summary>
        token_login_ask                                         = 35,    // 请求token登录的返回值
        quick_login_req                                         = 36,    // 用户是否已经通过了sdk验证，用户可以用token进行登陆游戏。
        quick_ios_login_req                                     = 37,
        /// <summary>
        /// The reconnection triple runs 38, 39, 40. The value 40 is the highest below 1001, so the
        /// whole range 41 to 1000 is empty.
        /// </summary>
        reconnection_req                                        = 38,   // 重连
        reconnection_success_ack                                = 39,   // 重连成功应答
        reconnection_failed_ack                                 = 40,   // 重连失败应答
        
        /// <summary>
        /// proto_ping is a two-member block at 1001 and 1002 with no failure reply, unlike the
        /// three-member blocks that start at 1101.
        /// </summary>
        proto_ping_req                                          = 1001,
        proto_ping_ack                                          = 1002,

        user_data_req                                           = 1101,  // 获取用户数据请求
        user_data_succeed_ack                                   = 1102,
        user_data_faild_ack                                     = 1103,
        /// <summary>
        /// user_reg_req is 1104 and its failure reply is 1105, but its success reply,
        /// user_reg_succeed_ack, is 1109 because the head-icon triple 1106–1108 sits in between. A
        /// reply id cannot be computed from this request by a fixed offset. For example, 1104 + 1
        /// lands on the failure reply and 1104 + 2 on user_set_head_icon_req.
        /// </summary>
        user_reg_req                                            = 1104,  // 注册角色请求
        user_reg_faild_ack                                      = 1105,   // 注册角色出错(重名,发型/脸/性别配置表中不存在...)
        user_set_head_icon_req                                  = 1106,//设置头像
        user_set_head_icon_success_ack                          = 1107,
        user_set_head_icon_failed_ack                           = 1108,
        user_reg_succeed_ack                                    = 1109,//角色创建成功

        /// <summary>
        /// The construction block is eight triples spaced three apart: build starts at 1201,
        /// upgrade at 1204, move at 1207, cancel_upgrade at 1210, harvest at 1213, clearcd at 1216,
        /// remove at 1219 and cancel at 1222. The block ends at 1224.
        /// </summary>
        construction_build_req                                  = 1201,
        construction_build_succeed_ack                          = 1202,
        construction_build_faild_ack                            = 1203,
        construction_upgrade_req                                = 1204,
        construction_upgrade_succeed_ack                        = 1205,
        construction_upgrade_faild_ack                          = 1206,
        construction_move_req                                   = 1207,
        construction_move_succeed_ack                           = 1208,
        construction_move_faild_ack                             = 1209,
        construction_cancel_upgrade_req                         = 1210,
        construction_cancel_upgrade_succeed_ack                 = 1211,
        construction_cancel_upgrade_faild_ack                   = 1212,
        construction_harvest_req                                = 1213, // 资源收取
        /// <summary>
        /// Unlike its neighbours, harvest puts the failure reply at 1214 and the success reply at
        /// 1215. Here request + 1 is the failure, not the success.
        /// </summary>
        construction_harvest_faild_ack                          = 1214,
        construction_harvest_succeed_ack                        = 1215,
        construction_clearcd_req                                = 1216,  // 资源建筑加速完成升级
        construction_clearcd_succeed_ack                        = 1217,
        construction_clearcd_faild_ack                          = 1218,
        construction_remove_req                                 = 1219, //拆除建筑
        construction_remove_succeed_ack                         = 1220,
        construction_remove_faild_ack                           = 1221,//拆除建筑失败
        construction_cancel_req                                 = 1222,
        construction_cancel_succeed_ack                         = 1223,
        construction_cancel_faild_ack                           = 1224,//取消建造失败
        /// <summary>
        /// The warship block holds five triples, from 1301 through 1315. The classroom block then
        /// continues directly at 1316, without moving to a new hundred.
        /// </summary>
        warship_evolution_req                                   = 1301, // 战舰升星
        warship_evolution_succeed_ack                           = 1302,
        warship_evolution_faild_ack                             = 1303,
        warship_awaken_req                                      = 1304,//战舰觉醒
        warship_awaken_succeed_ack                              = 1305,
        warship_awaken_faild_ack                                = 1306,
        warship_repair_req                                      = 1307,
        warship_repair_succeed_ack                              = 1308,
        warship_repair_faild_ack                                = 1309,
        warship_supply_req                                      = 1310,
        warship_supply_succeed_ack                              = 1311,
        warship_supply_faild_ack                                = 1312,
        warship_clearcd_req                                     = 1313,
        warship_clearcd_succeed_ack                             = 1314,
        warship_clearcd_faild_ack                               = 1315,

        /// <summary>
        /// From 1316 the triples run unbroken up to 1345: classroom info, in and out, the four
        /// curriculum triples, give_gift and the two encounter triples. Each request is followed by
        /// its success reply and then its failure reply.
        /// </summary>
        classroom_info_req                                      = 1316,
        classroom_info_succeed_ack                              = 1317,
        classroom_info_faild_ack                                = 1318,
        classroom_in_req                                        = 1319,
        classroom_in_succeed_ack                                = 1320,
        classroom_in_faild_ack                                  = 1321,
        classroom_out_req                                       = 1322,
        classroom_out_succeed_ack                               = 1323,
        classroom_out_faild_ack                                 = 1324,
        create_curriculums_req                                  = 1325, // 先在服务器生成,然后发送给客户端
        create_curriculums_succeed_ack                          = 1326,
        create_curriculums_faild_ack                            = 1327,
        set_curriculum_req                                      = 1328, // 开始进行课程
        set_curriculum_succeed_ack                              = 1329,
        set_curriculum_faild_ack                                = 1330,
        stop_curriculum_req                                     = 1331, // 停止课程
        stop_curriculum_succeed_ack                             = 1332,
        stop_curriculum_faild_ack                               = 1333,
        clearcd_curriculum_req                                  = 1334,
        clearcd_curriculum_succeed_ack                          = 1335,
        clearcd_curriculum_faild_ack                            = 1336,
        give_gift_req                                           = 1337, // 课程Id,
        give_gift_succeed_ack                                   = 1338, 
        give_gift_faild_ack                                     = 1339, 
        encounter_req                                           = 1340,  // request_type: 0 提交进行选择,1 接受,2 跳过
        encounter_succeed_ack                                   = 1341,  // data为EncounterInfo
        encounter_faild_ack                                     = 1342,
        encounter_branch_req                                    = 1343, //带(onchapter,branch=胜负)
        encounter_branch_succeed_ack                            = 1344, //返回地图节点字典,当前章节进度
        encounter_branch_faild_ack                              = 1345, // title为error_str

        /// <summary>
        /// The team triples occupy 1346 to 1354 and connect directly to the ship_accept triple at
        /// 1355, so 1346 to 1399 has no gaps.
        /// </summary>
        team_set_req                                     = 1346,  // 设置组队
        team_set_succeed_ack                             = 1347,
        team_set_faild_ack                               = 1348,
        team_repair_req                                  = 1349, 
        team_repair_succeed_ack                          = 1350,
        team_repair_faild_ack                            = 1351, 
        team_supply_req                                  = 1352,  // 补给,子弹
        team_supply_succeed_ack                          = 1353,
        team_supply_faild_ack                            = 1354,

        /// <summary>
        /// From 1355 to 1399 fifteen triples follow each other without gaps. The last of them,
        /// warship_weapon_reset, ends at 1399, and no member holds 1400.
        /// </summary>
        ship_accept_req                                  = 1355,  // 清空战舰强化占位,并且该用户单次获得战舰+1
        ship_accept_succeed_ack                          = 1356, 
        ship_accept_faild_ack                            = 1357,
        ship_build_req                                   = 1358,  // 造船,param1战木Id,param2:Position,param3:ForceFinishType,param4,args
        ship_build_succeed_ack                           = 1359,  // 返回BuildShipInfo
        ship_build_faild_ack                             = 1360,
        weapon_fit_req                                   = 1361,  // 装备武器,param1战木Id,param2:Position,param3:ForceFinishType,param4,args
        weapon_fit_succeed_ack                           = 1362,  // 返回ShipFitInfo
        weapon_fit_faild_ack                             = 1363,
        weapon_remove_req                                = 1364,
        weapon_remove_succeed_ack                        = 1365, 
        weapon_remove_faild_ack                          = 1366,
        armor_fit_req                                    = 1367,  // 装备装甲,
        armor_fit_succeed_ack                            = 1368,
        armor_fit_faild_ack                              = 1369,
        weapon_study_req                                 = 1370,  // 研究武器
        /// <summary>
        /// From here the reply names use _success_ack and _failed_ack, and warship_disintegration
        /// uses _fail_ack. Matching replies by the succeed or faild spellings used earlier would
        /// therefore miss these members. The request, success, failure order at consecutive values
        /// still holds.
        /// </summary>
        weapon_study_success_ack                         = 1371,
        weapon_study_failed_ack                          = 1372,
        weapon_recieve_req                               = 1373,  // 领取武器
        weapon_recieve_success_ack                       = 1374,
        weapon_recieve_failed_ack                        = 1375,
        weapon_study_speed_up_req                        = 1376,  // 研究加速
        weapon_study_speed_up_success_ack                = 1377,
        weapon_study_speed_up_failed_ack                 = 1378,
        warship_disintegration_req                       = 1379,
        warship_disintegration_success_ack               = 1380,
        warship_disintegration_fail_ack                  = 1381,
        user_check_in_req                                = 1382, //签到
        user_check_in_success_ack                        = 1383,
        user_check_in_fail_ack                           = 1384,
        ship_skill_upgrade_req                           = 1385,  // 技能升级
        ship_skill_upgrade_success_ack                   = 1386,
        ship_skill_upgrade_failed_ack                    = 1387,
        task_info_list_req                               = 1388, 
        task_info_list_success_ack                       = 1389,
        task_info_list_failed_ack                        = 1390,
        task_get_award_req                               = 1391,
        task_get_award_success_ack                       = 1392,
        task_get_award_failed_ack                        = 1393,
        record_guide_node_req                            = 1394,//新手引导记录节点参数
        record_guide_node_success_ack                    = 1395, 
        record_guide_node_failed_ack                     = 1396,
        warship_weapon_reset_req                         = 1397,
        warship_weapon_reset_success_ack                 = 1398,
        warship_weapon_reset_failed_ack                  = 1399,

        /// <summary>
        /// The battle block starts at 1401 and runs as four triples to 1412. pve_relive and the
        /// open_team triple use success/failed spellings, while battle_attack and battle_report use
        /// succeed/faild.
        /// </summary>
        battle_attack_req                                = 1401,  // 攻击请求
        battle_attack_succeed_ack                        = 1402,
        battle_attack_faild_ack                          = 1403,
        battle_report_req                                = 1404,  // 战役报告请求
        battle_report_succeed_ack                        = 1405,
        battle_report_faild_ack                          = 1406,
        pve_relive_req                                   = 1407,
        pve_relive_success_ack                           = 1408,    // 执勤pve复活成功
        pve_relive_failed_ack                            = 1409,    // 执勤pve复活失败
        /// <summary>
        /// The reply names drop the by_diamon part: open_team_success_ack is 1411 and
        /// open_team_by_failed_ack is 1412. Code that builds a reply name from the request name
        /// would not find them.
        /// </summary>
        open_team_by_diamon_req                          = 1410,
        open_team_success_ack                            = 1411,    // 开启编制成功
        open_team_by_failed_ack                          = 1412,    // 开启编制失败

        /// <summary>
        /// The warchip_lock triple, 1413–1415, is the last 14xx block declared at this point. The
        /// 14xx range then continues from 1416 with query_battle_mission_task much further down,
        /// after the 4001 block.
        /// </summary>
        warchip_lock_req                                 = 1413,  // 船锁定,需要499,这是战列ship
        warchip_lock_success_ack                         = 1414,
        warchip_lock_faild_ack                           = 1415,

        /// <summary>
        /// pvp_base occupies 1501 to 1518 as six consecutive triples: match, attach, report, log,
        /// rank and defend_team_set, in that order.
        /// </summary>
        pvp_base_match_req                               = 1501,
        pvp_base_match_succeed_ack                       = 1502,
        pvp_base_match_faild_ack                         = 1503,
        pvp_base_attach_req                              = 1504,
        pvp_base_attach_succeed_ack                      = 1505,
        pvp_base_attach_faild_ack                        = 1506,
        pvp_base_report_req                              = 1507,
        pvp_base_report_succeed_ack                      = 1508,
        pvp_base_report_faild_ack                        = 1509,
        pvp_base_log_req                                 = 1510,
        pvp_base_log_succeed_ack                         = 1511,
        pvp_base_log_faild_ack                           = 1512,
        pvp_base_rank_req                                = 1513,
        pvp_base_rank_succeed_ack                        = 1514,
        pvp_base_rank_faild_ack                          = 1515,
        defend_team_set_req                              = 1516,
        defend_team_set_succeed_ack                      = 1517,
        defend_team_set_faild_ack                        = 1518,

        /// <summary>
        /// The mail block is not made of triples. mail_getlist_req at 1601 has only a success reply
        /// at 1602, mail_read_req at 1603 has no reply member, and mail_handle runs 1604–1606.
        /// </summary>
        mail_getlist_req                                 = 1601,
        mail_getlist_succeed_ack                         = 1602,
        mail_read_req                                    = 1603,
        mail_handle_req                                  = 1604,
        mail_handle_succeed_ack                          = 1605,
        mail_handle_faild_ack                            = 1606,

        /// <summary>
        /// cheat_req at 1701 and online_gift_req at 1702 have no neighbouring replies. The member
        /// named cheat_success_ack is declared far below at 8104, 6403 values higher.
        /// </summary>
        cheat_req                                        = 1701,
        online_gift_req                                  = 1702,
        /// <summary>
        /// The values 1703 to 1709 are unused. use_exp_item starts at 1710, and
        /// ship_upgrade_by_one_step follows at 1713–1715.
        /// </summary>
        use_exp_item_req                                 = 1710,
        use_exp_item_success_ack                         = 1711,
        use_exp_item_failed_ack                          = 1712,
        ship_upgrade_by_one_step_req                     = 1713,
        ship_upgrade_by_one_step_success_ack             = 1714,
        ship_upgrade_by_one_step_failed_ack              = 1715,

        /// <summary>
        /// Unlike the earlier hundreds, which start at 01, this block starts at the round value
        /// 2000. Six triples run from 2000 to 2017.
        /// </summary>
        accessories_fit_req                              = 2000,
        accessories_fit_succeed_ack                      = 2001,
        accessories_fit_faild_ack                        = 2002,
        accessories_make_req                             = 2003,
        accessories_make_success_ack                     = 2004,
        accessories_make_failed_ack                      = 2005,
        accessories_evolution_req                        = 2006,
        accessories_evolution_success_ack                = 2007,
        accessories_evolution_failed_ack                 = 2008,
        accessories_disintegration_req                   = 2009,
        accessories_disintegration_success_ack           = 2010,
        accessories_disintegration_failed_ack            = 2011,
        accessories_recieve_req                          = 2012,
        accessories_recieve_success_ack                  = 2013,
        accessories_recieve_failed_ack                   = 2014,
        accessories_clearcd_req                          = 2015,
        accessories_clearcd_success_ack                  = 2016,
        accessories_clearcd_failed_ack                   = 2017,

        /// <summary>
        /// 2100 to 2114 holds five triples starting at the round value, with ship_build_record at
        /// 2100 and ship_break ending at 2114.
        /// </summary>
        ship_build_record_req                            = 2100,
        ship_build_record_success_ack                    = 2101,
        ship_build_record_failed_ack                     = 2102,
        acs_build_record_req                             = 2103,
        acs_build_record_success_ack                     = 2104,
        acs_build_record_failed_ack                      = 2105,
        warship_upgrade_stage_req                        = 2106,
        warship_upgrade_stage_success_ack                = 2107,
        warship_upgrade_stage_failed_ack                 = 2108,
        upgrade_skill_stage_req                          = 2109,
        upgrade_skill_stage_success_ack                  = 2110,
        upgrade_skill_stage_failed_ack                   = 2111,
        ship_break_req                                   = 2112,
        ship_break_success_ack                           = 2113,
        ship_break_failed_ack                            = 2114,

        pvp_match_req                                    = 2201,
        pvp_match_success_ack                            = 2202,
        pvp_match_failed_ack                             = 2203,
        /// <summary>
        /// pvp_match_success_notify at 2204 sits between the pvp_match failure reply and the cancel
        /// request. From 2205 onward the triples are shifted by one compared with a pure run of
        /// triples starting at 2201.
        /// </summary>
        pvp_match_success_notify                         = 2204,
        pvp_match_cancel_req                             = 2205,
        pvp_match_cancel_success_ack                     = 2206,
        pvp_match_cancel_failed_ack                      = 2207,
        pvp_match_getreport_req                          = 2208,
        pvp_match_getreport_success_ack                  = 2209,
        pvp_match_getreport_failed_ack                   = 2210,
        pvp_match_getreplay_req                          = 2211,
        pvp_match_getreplay_success_ack                  = 2212,
        pvp_match_getreplay_failed_ack                   = 2213,
        /// <summary>
        /// The pvp_rank triple at 2214–2216 goes back to the succeed/faild spellings inside a block
        /// that otherwise uses success/failed.
        /// </summary>
        pvp_rank_req                                     = 2214,
        pvp_rank_succeed_ack                             = 2215,
        pvp_rank_faild_ack                               = 2216,
        pvp_videotape_req                                = 2217,
        pvp_videotape_success_ack                        = 2218,
        pvp_videotape_failed_ack                         = 2219,

        /// <summary>
        /// The shop block holds two triples, 2300–2305. Other members whose names start with shop
        /// sit at 8087, 8131–8132 and 9041, not in this range.
        /// </summary>
        shop_info_req                                    = 2300,
        shop_info_success_ack                            = 2301,
        shop_info_failed_ack                             = 2302,
        buy_shop_req                                     = 2303,
        buy_shop_success_ack                             = 2304,
        buy_shop_failed_ack                              = 2305,

        /// <summary>
        /// The 10001 range mixes lone _notify members with the send_chat_message triple at
        /// 10007–10009. A value's range alone therefore does not say whether it is a push or part
        /// of a request/reply exchange.
        /// </summary>
        res_change_notify                                = 10001,
        user_new_notify                                  = 10002,
        pvp_base_attack_notify                           = 10003,
        mail_new_notify                                  = 10004,
        msg_new_notify                                   = 10005,
        task_finish_notify                               = 10006,
        send_chat_message_req                            = 10007,
        send_chat_message_success_ack                    = 10008,
        send_chat_message_failed_ack                     = 10009,
        anti_addiction_notify                            = 10010,

        /// <summary>
        /// cancel_weapon_dev and cancel_warship_evolution form two triples at 30001–30006. The
        /// value 30006 is the largest in the enum, and 0 is the smallest.
        /// </summary>
        cancel_weapon_dev_req                            = 30001,
        cancel_weapon_dev_success_ack                    = 30002,
        cancel_weapon_dev_failed_ack                     = 30003,
        cancel_warship_evolution_req                     = 30004,
        cancel_warship_evolution_success_ack             = 30005,
        cancel_warship_evolution_failed_ack              = 30006,

        /// <summary>
        /// The 4001 block has eight members, all named _notify, with no request or reply names. It
        /// is declared after the 30001 block but holds smaller numbers.
        /// </summary>
        pvp_client_join_notify                           = 4001,
        pvp_client_ready_notify                          = 4002,
        pvp_client_message_notify                        = 4003,
        pvp_client_integral_notify                       = 4004,
        pvp_server_init_notify                           = 4005,
        pvp_server_start_notify                          = 4006,
        pvp_server_message_notify                        = 4007,
        pvp_server_complete_notify                       = 4008,

        /// <summary>
        /// This triple continues the 14xx range straight on from warchip_lock_failed_ack at 1415,
        /// so 1401 to 1427 is contiguous across the two places where it is declared.
        /// </summary>
        query_battle_mission_task_req                    = 1416,//一键完成
        query_battle_mission_task_succeed_ack            = 1417,
        query_battle_mission_task_fail_ack               = 1418,
        random_battle_mission_levelpoint_req             = 1419, // 协议变更, 一键完毕是不当场战斗的,修改为随机路线
        random_battle_mission_levelpoint_succeed_ack     = 1420,
        random_battle_mission_levelpoint_fail_ack        = 1421,
        battle_group_req                                 = 1422,
        battle_group_succeed_ack                         = 1423,
        battle_group_fail_ack                            = 1424,
        manual_supply_req                                = 1425,  // 玩家手动补给 参数 1-遣征 2-世界 3-军校 4-发展
        manual_supply_succeed_ack                        = 1426,
        manual_supply_fail_ack                           = 1427,

        /// <summary>
        /// The values 1428 and 1429 are unused. The three open_*_by_diamon triples take 1430 to
        /// 1438, and, as with open_team, their success replies drop the by_diamon part.
        /// </summary>
        open_ship_by_diamon_req                          = 1430,  // 开启星灵树
        open_ship_success_ack                            = 1431,
        open_ship_by_failed_ack                          = 1432,
        open_fit_by_diamon_req                           = 1433,  // 开启实验室
        open_fit_success_ack                             = 1434,
        open_fit_by_failed_ack                           = 1435,
        open_repair_by_diamon_req                        = 1436,  // 开启维修舰
        open_repair_success_ack                          = 1437,
        open_repair_by_failed_ack                        = 1438,
        //创建角色时选择的港口
        enter_point_req                                 = 1439,
        enter_point_success_ack                         = 1440,
        enter_point_failed_ack                          = 1441,
        /// <summary>
        /// After enter_point_failed_ack at 1441, the values 1442 to 1449 hold no member, and
        /// numbering resumes at 1450.
        /// </summary>
        accessories_lock_req                            = 1450,// 配件锁定
        accessories_lock_success_ack                    = 1451,
        accessories_lock_faild_ack                      = 1452,
        /// <summary>
        /// From 1453 to 1465 the members stand alone or in pairs rather than triples. For example,
        /// battle_mission_task has only 1455 and 1456, and prepare_attack_req at 1463 pairs with
        /// prepare_attack_resp at 1464, which ends in _resp.
        /// </summary>
        role_exp_increase                               = 1453, // 角色经验变换
        battle_attack_save                              = 1454, // 保存战斗
        battle_mission_task_req                         = 1455, // 战役任务
        battle_mission_task_success_ack                 = 1456,
        warship_exp_increase                            = 1457,// 战舰经验发生变化
        clear_mission_save_req                          = 1458, // 清空主线任务存档
        query_plot_req                                  = 1459,//战斗剧情请求
        query_plot_success_ack                          = 1460,//战斗剧情返回内容
        push_new_plot_req                               = 1461,//多段pvp触发新剧情
        battle_task_req                                 = 1462,//战斗任务一段战斗
        prepare_attack_req                              = 1463,//战斗前准备
        prepare_attack_resp                             = 1464,//战斗准备结果通知
        push_warship_info                               = 1465,//从战船编队变为战列编队推送舰队舰船信息

        collect_ship_info_req                           = 1466,//请求收藏
        collect_ship_info_success_ack                   = 1467,
        collect_ship_info_failed_ack                    = 1468,
        get_collect_list_req                            = 1469,//获取收藏的船的列表
        get_collect_list_success_ack                    = 1470,
        get_collect_list_failed_ack                     = 1471,
        remove_collect_req                              = 1472,//移除收藏
        remove_collect_success_ack                      = 1473,
        remove_collect_failed_ack                       = 1474,
        /// <summary>
        /// The collect block holds six triples from 1466 to 1483. The replies to
        /// get_collect_acs_info_req at 1478 are named get_collect_acs_success_ack and
        /// get_collect_acs_failed_ack, without the info part.
        /// </summary>
        collect_acs_info_req                           = 1475,//请求配件收藏
        collect_acs_info_success_ack                   = 1476,//res.data返回是否已经收藏
        collect_acs_info_failed_ack                    = 1477,
        get_collect_acs_info_req                       = 1478,//获取收藏的配件的列表
        get_collect_acs_success_ack                    = 1479,
        get_collect_acs_failed_ack                     = 1480,
        remove_acs_collect_req                         = 1481,//移除配件收藏
        remove_acs_collect_success_ack                 = 1482,
        remove_acs_collect_failed_ack                  = 1483,

        
        /// <summary>
        /// The four homeworld and furniture exchanges at 1484–1491 are request/ack pairs with no
        /// separate failure member.
        /// </summary>
        homeworld_seaside_req                                   = 1484,//请求海滩
        homeworld_seaside_ack                                   = 1485,
        homeworld_avatar_req                                    = 1486,//静止后台头像
        homeworld_avatar_ack                                    = 1487,
        homeworld_furniture_req                                 = 1488,    // 请求服务器家具数据
        homeworld_furniture_ack                                 = 1489,
        furniture_req                                           = 1490,
        furniture_ack                                           = 1491,

        /// <summary>
        /// The request is spelled arward and its replies award. The triple 1492–1494 holds the
        /// highest 14xx values in the enum.
        /// </summary>
        ship_book_arward_req                                    = 1492,    // 发送寻找战舰奖励
        ship_book_award_success_ack                             = 1493, 
        ship_book_award_failed_ack                              = 1494,

        /// <summary>
        /// 2400–2405 are three request/ack pairs, 2406 is a lone notify, and buy_seaside and
        /// modify_seaside_avatar are full triples at 2407–2412.
        /// </summary>
        put_furniture_req                                       = 2400,
        put_furniture_ack                                       = 2401,
        modify_furniture_req                                    = 2402,
        modify_furniture_ack                                    = 2403,
        remove_furniture_req                                    = 2404,
        remove_furniture_ack                                    = 2405,
        get_furniture_notify                                    = 2406,
        buy_seaside_req                                         = 2407,
        buy_seaside_success_ack                                 = 2408,
        buy_seaside_failed_ack                                  = 2409,
        modify_seaside_avatar_req                               = 2410,//修改海岛头像
        modify_seaside_avatar_success_ack                       = 2411,
        modify_seaside_avatar_failed_ack                        = 2412,
        gather_favorability_notify                              = 2413,//收取好感度金币
        place_furniture_list_req                                = 2414,//放置家具列表
        place_furniture_list_success_ack                        = 2415,
        recover_furniture_list_req                              = 2416,//回收家具列表
        recover_furniture_list_ack                              = 2417,
        modify_furniture_list_req                               = 2418,// 修改位置 
        modify_furniture_list_ack                               = 2419,
        /// <summary>
        /// This is the failure reply for place_furniture_list_req at 2414. Its success reply is
        /// 2415, and the recover and modify pairs at 2416–2419 sit between them.
        /// </summary>
        place_furniture_list_failed_ack                         = 2420,

        // 1901以后增加
        unlock_index_function_req                        = 1901,
        /// <summary>
        /// Together with unlock_index_function_req at 1901, this triple is the only use of the 19xx
        /// range. The next member returns to 2421, one past place_furniture_list_failed_ack.
        /// </summary>
        unlock_index_function_success_ack              = 1902,
        unlock_index_function_fail_ack                    = 1903,
        receive_favorability_req                 = 2421,//收集某个战船的好感度
        receive_favorability_success_ack                    = 2422,
        receive_favorability_failed_ack              = 2423,
        item_change_notify                        = 2424,
        homeworld_new_avatar_notify        = 2425, // 新头像解锁
        homeworld_modify_furniture_req       = 2426, // 家园家具修改
        homeworld_modify_furniture_success_ack     = 2427,
        homeworld_modify_furniture_failed_ack      = 2428,

        /// <summary>
        /// From here the declarations jump back and forth between the 24xx and 80xx ranges:
        /// 8001–8003, then 2429, then 8004–8012, then 2430–2441. Value order and declaration order
        /// diverge throughout the rest of the enum.
        /// </summary>
        receive_activity_req                            = 8001,//领取活跃度奖励
        receive_activity_success_ack   				             = 8002,
        receive_activity_failed_ack                      = 8003,
        
        server_time_notify                               = 2429, // 服务器时间
        get_checkin_item_req                               = 8004,	// 领取补签物品  补签条数与领取物品类型
        get_checkin_item_success_ack                       = 8005,
        get_checkin_item_failed_ack                        = 8006,
               
        retroactive_req                                    = 8007, // 补签
        retroactive_success_ack                            = 8008,
        retroactive_failed_ack                             = 8009,
        
        palyer_lv_up_reward_req                            = 8010,//玩家等级奖励领取
        palyer_lv_up_reward_success_ack                    = 8011,
        palyer_lv_up_reward_failed_ack                     = 8012,
        /// <summary>
        /// expedition_unlock_info is a req/ack pair at 2430–2431. The warzone_task and
        /// execute_warzone_task triples follow at 2432–2437, and 2438 is a lone notify.
        /// </summary>
        expedition_unlock_info_req                    = 2430,//战区遣征地图信息请求 ---换地图章节时候
        expedition_unlock_info_ack                    = 2431,
        expedition_warzone_task_req                   = 2432,//战区遣征任务请求
        expedition_warzone_task_success_ack           = 2433,//返回内容为一个任务
        expedition_warzone_task_failed_ack            = 2434,
        expedition_execute_warzone_task_req           = 2435,//战区遣征执行任务
        expedition_execute_warzone_task_success_ack   = 2436,
        expedition_execute_warzone_task_failed_ack    = 2437,
        expedition_execute_complete_notify            = 2438,//战区任务完成通知
        accept_expedition_reward_req                  = 2439,//领任务奖励
        /// <summary>
        /// accept_expedition_reward places its failure reply at 2440, before the success reply at
        /// 2441, so request + 1 is the failure here.
        /// </summary>
        accept_expedition_reward_failed_ack           = 2440,
        accept_expedition_reward_success_ack          = 2441,


        get_activity_info_req                           = 8013,//补充足量,怨念木星不是签到里的内容,因为怨念木星会有活动
        get_activity_info_success_ack                   = 8014,
        get_activity_info_failed_ack                    = 8015,

        /// <summary>
        /// The replies in this triple end in _ask. A separately named use_box_succuess_ack sits at
        /// 8103 and is unrelated by number to 9001–9003.
        /// </summary>
        use_box_item_req                                  = 9001, // 使用箱子道具请求
	    use_box_item_success_ask                          = 9002, // 使用箱子道具 成功
        use_box_item_fail_ask                             = 9003, // 使用箱子道具 失败

        ship_favorability_notify                          = 2442,//战船好感度
        update_ship_favorability_notify                          = 2443,//战船好感度
        push_slot_info                                  = 9004,//修船基地信息同步
        cancel_expedition_task_req                      = 2444,
        cancel_expedition_task_success_ack              = 2445,
        cancel_expedition_task_failed_ack               = 2446,
        update_expedition_task_notify                   = 2447,
        /// <summary>
        /// fix_base_req at 9005 has no reply at 9006. Its replies are fix_base_success_ask at 9033
        /// and fix_base_fail_ask at 9034.
        /// </summary>
        fix_base_req                                    = 9005,// 获取修船基地
        /// <summary>
        /// battle_save and query_battle_save are two req/ack pairs at 2448–2451, with no failure
        /// members.
        /// </summary>
        battle_save_req                                = 2448,
        battle_save_success_ack                        = 2449,
        query_battle_save_req                          = 2450,
        query_battle_save_success_ack                  = 2451,
        /// <summary>
        /// The friend block from 9006 to 9024 uses the _ask suffix for replies throughout, so it is
        /// not picked up by code that finds replies by the _ack suffix.
        /// </summary>
        search_friend_info_req                         = 9006,
        search_friend_info_success_ask                 = 9007,
        search_friend_info_fail_ask                    = 9008,
        send_friend_request_req                        = 9009,//发送好友邀请
        send_friend_request_success_ask                = 9010,
        send_friend_request_fail_ask                   = 9011,
        friend_request_notify                          = 9012,//好友邀请请求回传
        accept_friend_request_req                      = 9013,//回复别人的好友邀请
        /// <summary>
        /// The replies to accept_friend_request_req at 9013 carry an is_ prefix, and the failure at
        /// 9014 comes before the success at 9015.
        /// </summary>
        is_accept_friend_request_fail_ask              = 9014,
        is_accept_friend_request_success_ask           = 9015,
        all_friend_info_req                            = 9016,
        all_friend_info_success_ask                    = 9017,
        all_friend_info_fail_ask                       = 9018,
        push_user_into_blacklist_req                   = 9019, //把用户拉黑
        push_user_into_blacklist_success_ask           = 9020,  
        push_user_into_blacklist_fail_ask              = 9021,
        remove_blacklist_req                           = 9022,
        remove_blacklist_success_ask                   = 9023,  
        remove_blacklist_fail_ask                      = 9024,
        
        //Dorm获得好友宿舍信息
        get_friend_dorm_req                             = 8016,
        /// <summary>
        /// With get_friend_dorm_req at 8016, this opens an 80xx run that continues without gaps
        /// through open_restRoom to 8036.
        /// </summary>
        get_friend_dorm_success_ack                     = 8017,
        get_friend_dorm_failed_ack                      = 8018,
    
        get_friend_gift_req                             = 8019,
        get_friend_gift_success_ack                     = 8020,
        get_friend_gift_failed_ack                      = 8021,
        
        resv_gift_req                                   = 8022,  //领取福利
        resv_gift_success_ack                           = 8023,
        resv_gift_failed_ack                            = 8024,
        get_friend_leaveMessage_req                     = 8025, 
        get_friend_leaveMessage_success_ack             = 8026, 
        get_friend_leaveMessage_failed_ack              = 8027, 
        friend_leaveMessage_req                         = 8028, 
        friend_leaveMessage_success_ack                 = 8029, 
        friend_leaveMessage_failed_ack                  = 8030, 
        remove_leaveMessage_req                         = 8031,  //删除留言
        remove_leaveMessage_success_ack                 = 8032,
        remove_leaveMessage_failed_ack                  = 8033,
        open_restRoom_req                                = 8034,  //开启休息室
        open_restRoom_success_ack                        = 8035,
        open_restRoom_failed_ack                         = 8036,
        /// <summary>
        /// refresh_recommend_friend continues the 90xx friend numbering at 9025, right after
        /// remove_blacklist_fail_ask at 9024. The two push notifies at 9028–9029 follow it.
        /// </summary>
        refresh_recommend_friend_req                    = 9025,//换一批推荐好友
        refresh_recommend_friend_success_ask            = 9026,
        refresh_recommend_friend_fail_ask               = 9027,//换一批推荐好友
        push_accept_success_info_notify                 = 9028, //道别人的回复好友请求
        push_reject_success_info_notify                 = 9029, //道别人的拒绝好友请求
        get_dormRoom_req                                = 8037, //获取当前的dorm房间信息
        get_dormRoom_success_ack                        = 8038, //获取当前的dorm房间信息
        get_dormRoom_failed_ack                         = 8039, //获取当前的dorm房间信息
        LeaveMessage_new_notify                         = 8040, //有留言了
        /// <summary>
        /// npvp_match occupies 2452–2454. npvp_query_enemy_req at 2455 then has two replies, a
        /// status ack at 2456 and a success ack at 2457, and no failure member.
        /// </summary>
        npvp_match_req                                  = 2452,
        npvp_match_success_ack                          = 2453,  //只返回状态,具体等新对手通知
        npvp_match_failed_ack                           = 2454,
        npvp_query_enemy_req                            = 2455,
        npvp_query_enemy_status_ack                        = 2456,
        npvp_query_enemy_success_ack                    = 2457,
        set_default_dormRoom_req                        = 8041,//获取当前的dorm房间信息
        set_default_dormRoom_success_ack                = 8042,//获取当前的dorm房间信息
        set_default_dormRoom_failed_ack                 = 8043, //获取当前的dorm房间信息
        /// <summary>
        /// The reject replies keep the same order as the accept replies: failure at 9031 before
        /// success at 9032.
        /// </summary>
        reject_friend_request_req                       = 9030, //取消好友请求
        is_reject_friend_request_fail_ask               = 9031, //取消好友请求失败
        is_reject_friend_request_success_ask            = 9032, //取消好友请求成功
        fix_base_success_ask                            = 9033,//修shipbase成功
        fix_base_fail_ask                               = 9034,//修shipbase失败
        /// <summary>
        /// npvp_refresh_enemy, npvp_fight_enemy_report and npvp_cancel_enemy all put the failure
        /// reply right after the request and the success reply after that, at 2459/2460, 2466/2467
        /// and 2469/2470. npvp_fight_enemy at 2461 keeps success first.
        /// </summary>
        npvp_refresh_enemy_req                          = 2458,//刷新对手req
        npvp_refresh_enemy_failed_ack                   = 2459,//刷新对手失败
        npvp_refresh_enemy_success_ack                 = 2460,//刷新对手成功
        npvp_fight_enemy_req                           = 2461,//战斗请求
        npvp_fight_enemy_success_ack                   = 2462,
        npvp_fight_enemy_failed_ack                    = 2463,//战斗失败
        /// <summary>
        /// npvp_update_enemy_ack at 2464 has no member named npvp_update_enemy_req, so it stands
        /// alone between the fight and report triples.
        /// </summary>
        npvp_update_enemy_ack                          = 2464,//拉取游戏服数据.. 
        npvp_fight_enemy_report_req                    = 2465,//战斗报告请求
        npvp_fight_enemy_report_failed_ack             = 2466,//战斗报告失败
        npvp_fight_enemy_report_success_ack            = 2467,//战斗报告成功
        Offline_message_sync                           = 9035,   //离线讯息.离线被邀请讯息
        npvp_cancel_enemy_req                          = 2468, //取消匹配
        npvp_cancel_enemy_failed_ack                   = 2469,
        npvp_cancel_enemy_success_ack                  = 2470,
        /// <summary>
        /// The attack and defence record exchanges are success-only pairs at 2471–2474, while
        /// npvp_playback is a full triple at 2475–2477.
        /// </summary>
        npvp_attck_record_req                          = 2471,//攻击记录
        npvp_attck_record_success_ack                  = 2472,
        npvp_defense_record_req                        = 2473,//防御记录
        npvp_defense_record_success_ack                = 2474,
        npvp_playback_req                              = 2475,//回放请求
        npvp_playback_success_ack                      = 2476,
        npvp_playback_failed_ack                       = 2477,
        get_construction_info_req                      = 8044,//返回各个战船建造相关信息, t_time为建造完成时间，
        get_construction_info_success_ack              = 8045,
        get_construction_info_failed_ack               = 8046,
        npvp_times_notify                              = 2478,//次数被消耗
        push_remove_success_info_notify                = 9036,//推送移除好友成功
        /// <summary>
        /// cancel_send_friend_request takes 9037–9039 and its push is 9040. Together with
        /// push_remove_success_info_notify at 9036, the 90xx friend numbering stays contiguous from
        /// 9025 to 9040.
        /// </summary>
        cancel_send_friend_request_req                  = 9037,//道别人发送的的取消好友申请请求
        cancel_send_friend_request_success_ask          = 9038,//道别人发送的的取消好友申请院长
        cancel_send_friend_request_fail_ask             = 9039, //道别人发送的取消好友申请失败
        push_cancel_send_friend_request_notify          = 9040, //道对家取消了好友申请,收到邀请请求对面邀请成功时候,取消讯息同样群发
        /// <summary>
        /// npvp_get_mail_req at 2479 is answered by npvp_get_mail_resp at 2480, one of the two
        /// members named with _resp, the other being prepare_attack_resp at 1464.
        /// </summary>
        npvp_get_mail_req                              = 2479,//领取敌对关系意义辆积分
        npvp_get_mail_resp                             = 2480,
        npvp_read_mail_req                              = 2481,//阅读伙伴的npvp信件 
        npvp_read_mail_success_ack                     = 2482,
        npvp_read_mail_failed_ack                      = 2483,
        
        
        /// <summary>
        /// The values 8047 to 8064 run without gaps across this part of the enum, although
        /// server_status_notify at 2484 is declared in the middle of them.
        /// </summary>
        read_leavemessage_req                                 = 8047,//已读留言
        read_leavemessage_success_ack                         = 8048,
        read_leavemessage_failed_ack                          = 8049,
        get_warshiplevel_req                                  = 8050,//获取战船现在等级
        get_warshiplevel_success_ack                          = 8051,
        set_main_interface_req                                = 8052,//设置游戏主界面
        set_main_interface_success_ack                        = 8053,
        get_rank_info_req                                     = 8054,//排行榜请求
        get_rank_info_success_ack                             = 8055,
        update_rank_info_notify                               = 8056,//更新排行榜
        server_status_notify                                  = 2484,//游戏服被顶号讯息推送
        modify_team_formation_req                             = 8057,//调整编队顺序
        modify_team_formation_success_ack                     = 8058,
        remove_shipweapon_req                                 = 8059,//移除战船全部装备
        remove_shipweapon_success_ack                         = 8060,
        remove_shipweapon_failed_ack                          = 8061,
        weapon_refit_req                                      = 8062,//武器改造,需要指定武器位置，改造类型
        weapon_refit_success_ack                              = 8063,
        weapon_refit_failed_ack                               = 8064,
        /// <summary>
        /// The cycle_mission triples and their update notify take 2485–2491. The failure replies
        /// follow the usual order here.
        /// </summary>
        enter_cycle_mission_req                               = 2485,
        enter_cycle_mission_success_ack                       = 2486,
        enter_cycle_mission_failed_ack                        = 2487,
        cycle_mission_report_req                              = 2488,
        cycle_mission_report_success_ack                      = 2489,
        cycle_mission_report_failed_ack                       = 2490,
        cycle_mission_task_update_notify                      = 2491,
        
        weapon_lock_req                                       = 8065,//武器武器锁定
        weapon_lock_success_ack                               = 8066,
        weapon_lock_failed_ack                                = 8067,
        /// <summary>
        /// mission_ex_award places the failure reply at 2493, before the success reply at 2494.
        /// </summary>
        mission_ex_award_req                                  = 2492,//极地领奖
        mission_ex_award_failed_ack                           = 2493,
        mission_ex_award_success_ack                          = 2494,
        arena_basicinfo_req                                   = 2495,//arena大概信息
        arena_basicinfo_success_ack                           = 2496,
        arena_basicinfo_fail_ack                              = 2497,
        /// <summary>
        /// arena_match_req at 2498 has a success reply at 2499 but no member named
        /// arena_match_failed_ack. The next value, 2500, is error_ack, the highest value between
        /// 2400 and 4000.
        /// </summary>
        arena_match_req                                       = 2498,//arenapvp请求
        arena_match_success_ack                               = 2499,
        error_ack                                             = 2500,//玩家当前状态无法参与arena
        /// <summary>
        /// shop_update_notify at 9041 is the highest 90xx value. It is declared between the 24xx
        /// and 80xx blocks.
        /// </summary>
        shop_update_notify                                    = 9041,//商店刷新推送
        /// <summary>
        /// In declaration order, 8068 through 8124 follow one another without a gap. Some triples
        /// are still split, for example war_start_supply_team_bullet and bind_third_account, whose
        /// failure replies sit at 8121 and 8122.
        /// </summary>
        get_handbook_req                                      = 8068,//handbookPvp战船列表请求
        get_handbook_success_ack                              = 8069,//handbookPvp战船列表返回
        arena_start_war_req                                   = 8070,//Arena擂台战斗请求
        arena_start_war_success_ack                           = 8071,
        arena_start_war_failed_ack                            = 8072,
        arena_war_report_req                                  = 8073,//Arena战斗报告请求
        arena_war_report_success_ack                          = 8074,
        arena_war_report_failed_ack                           = 8075,
        arena_team_req                                        = 8076,//Arena编队请求
        arena_team_success_ack                                = 8077,
        arena_team_failed_ack                                 = 8078,
        arenaship_notify                                      = 8079,//Arena擂台舰船信息推送
        seasontimereset_notify                                = 8080,//赛季重置推送
        use_item_req                                          = 8081,
        use_item_success_ack                                  = 8082,
        use_item_failed_ack                                   = 8083,
        get_reward_req                                        = 8084,//news获取广播奖励
        get_reward_success_ack                                = 8085,
        get_reward_failed_ack                                 = 8086,
        shop_notify                                           = 8087,// 商店首次领取推送
        air_bullet_req                                        = 8088,
        air_bullet_success_ack                                = 8089,
        air_bullet_failed_ack                                 = 8090,
        record_functionopen_req                               = 8091,
        start_sciamachy_req                                   = 8092,//开始扫荡
        start_sciamachy_success_ack                           = 8093,
        report_sciamachy_req                                  = 8094,//领取战斗扫荡报告
        report_sciamachy_success_ack                          = 8095,
        everyday_zore_push_notify                             = 8096,
        new_user_guide_req                                    = 8097,    //主动检查新手引导档次 param:次数        
        new_user_guide_success_ack                            = 8098,
        everyweek_share_req                                   = 8099,//每周首次分享信号
        everyweek_share_success_ack                           = 8100,
        war_start_supply_team_bullet_req                      = 8101,//战区开始前补给弹药补充
        war_start_supply_team_bullet_success_ack              = 8102,
        /// <summary>
        /// use_box_succuess_ack at 8103 and cheat_success_ack at 8104 have no requests next to
        /// them. The cheat request is 1701, and the use_box_item triple sits at 9001–9003.
        /// </summary>
        use_box_succuess_ack                                  = 8103,//使用大箱子的返回结构
        cheat_success_ack                                     = 8104,//作弊返回的结构
        CDKEY_req                                             = 8105,//发起cdkey请求
        CDKEY_suceess_ack                                     = 8106,
        recharge_rmb_notify                                   = 8107,
        ship_build_list_req                                   = 8108,//请求当前的订单
        ship_build_list_success_ack                           = 8109,//返回当前订单列表
        manual_supply_weapon_bullet_req                       = 8110,//请求游戏服手动补给战船武器弹药
        manual_supply_weapon_bullet_success_ack               = 8111,//补充成功
        ship_build_time_end_req                               = 8112,//请求建造完成战船
        ship_build_time_end_success_ack                       = 8113,//完成成功
        get_one_activity_req                                  = 8114,//获得一个活动的信息
        get_one_activity_success_ack                          = 8115,
      	recharge_verify_req                                   = 8116,
      	recharge_verify_success_ack                           = 8117,
      	recharge_verify_failed_ack                            = 8118,
       	/// <summary>
       	/// bind_third_account_req is 8119 with success at 8120, but its failure reply is 8122
       	/// because war_start_supply_team_bullet_failed_ack takes 8121.
       	/// </summary>
       	bind_third_account_req                                = 8119,
	    bind_third_account_success_ack                        = 8120,
	    /// <summary>
	    /// This is the failure reply for war_start_supply_team_bullet_req at 8101, whose success
	    /// reply is 8102, twenty values earlier.
	    /// </summary>
	    war_start_supply_team_bullet_failed_ack               = 8121,
	    bind_third_account_failed_ack                         = 8122,
		/// <summary>
		/// This is the failure reply for get_one_activity_req at 8114, whose success reply is 8115.
		/// </summary>
		get_one_activity_failed_ack                           = 8123,//获取单一活动信息失败
		actvity_change_notify                                 = 8124,//活动状态发生变化变化
        /// <summary>
        /// batch_complete_req is 8125, but its replies are 8216 and 8217. The next value, 8218, is
        /// the failure reply for report_sciamachy_req at 8094. The values 8126 to 8128 hold no
        /// member.
        /// </summary>
        batch_complete_req                                    = 8125,	// 补充足量
        batch_complete_success_ack                            = 8216,
        batch_complete_failed_ack                             = 8217,
        report_sciamachy_failed_ack                           = 8218,
        /// <summary>
        /// wear_ship_skin and wear_weapon_skin, along with the pairs that follow, are
        /// request/success pairs with no failure members, running 8129–8140.
        /// </summary>
        wear_ship_skin_req                                    = 8129,//战舰换装
        wear_ship_skin_success_ack                            = 8130,
        shop_order_notice_req                                 = 8131,//商店单子
        shop_order_notice_success_ack                         = 8132,
        wear_weapon_skin_req                                  = 8133,//武器换装
        wear_weapon_skin_success_ack                          = 8134,
        receive_level_completion_bonus_req                    = 8135,//关卡完成奖励请求
        receive_level_completion_bonus_success_ack            = 8136,
        update_target_friend_memory_req                       = 8137,//同意删除,想被删除的人更新自己本地的记忆
        update_target_friend_memory_success_ack               = 8138,
        add_friend_blacklist_notify                           = 8139, //系統推送前來的通知
        push_build_list_notify                                = 8140,//新的订单来了
        /// <summary>
        /// Send_Team_Fighting_req is 8163, while its success reply is 8141, so here the reply value
        /// is lower than the request. The names in this block are capitalised, and Enum.Parse
        /// without ignoreCase matches names case-sensitively, so a lowercase spelling does not
        /// parse.
        /// </summary>
        Send_Team_Fighting_req                                = 8163,//发出联队战斗请求
        Send_Team_Fighting_Success_ack                        = 8141,//发出联队战斗请求
        Agree_Team_Fighting_req                               = 8142,//同意发来的联队战斗请求
        Agree_Team_Fighting_Success_ack                       = 8143,//同意联队战斗返回
        Refuse_Team_Fighting_req                              = 8144,//拒绝刚刚发来的联队战斗请求
        Refuse_Team_Fighting_Success_ack                      = 8145,//拒绝刚刚发来的联队战斗返回
        Open_Team_Fighting_Room_req                           = 8146,//发来创建room请求
        Open_Team_Fighting_Room_Success_ack                   = 8147,//发来创建room返回
        Exit_Team_Fighting_Room_req                           = 8148,//请求退出房间
        Exit_Team_Fighting_Room_Success_ack                   = 8149,//请求退出房间返回
        Start_Fighting_War_req                                = 8150,//房主开始战斗
        Start_Fighting_War_Success_ack                        = 8151,//房主开始战斗推送
        Join_Team_Fighting_Pvp_req                            = 8152,//发出进入房间匹配pvp池子的请求
        Join_Team_Fighting_Pvp_Success_ack                    = 8153,//发出进入房间匹配pvp池子的回复
        Cancel_Team_Fighting_Pvp_req                          = 8154,//请求取消pvp匹配
        Cancel_Team_Fighting_Pvp_Success_ack                  = 8155,//请求取消pvp匹配回复

        /// <summary>
        /// These notifies take 8156–8162, and Send_Team_Fighting_notify is 8164. The value 8163
        /// between them belongs to Send_Team_Fighting_req declared above.
        /// </summary>
        Agree_Team_Fighting_Success_notify                    = 8156,//双方同意联队战
        Start_Fighting_War_Success_notify                     = 8157,//房主开启战斗通知
        Exit_Team_Fighting_Room_Success_notify                = 8158,//有房间队员退出房间的推送
        In_Pvp_Pool_Success_notify                            = 8159,//告知房主自己进入pvp匹配成功
        Pvp_Success_And_Start_Fighting_War_Success_notify     = 8160,//pvp成功通知所有人并且进战场
        Cancel_Pvp_Pool_notify                                = 8161,//有联队取消匹配
        Refuse_Team_Fighting_Suceess_notify                   = 8162,//panel被拒绝时推送,用作panle关闭提示
        Send_Team_Fighting_notify                             = 8164,//向房间里的其他人推送,xxxx向你发来联队战斗邀请,可以接受

        /// <summary>
        /// Team_Fighting_Report_War_req is 8165, but its success reply is 8194, after
        /// war_report_success_ack at 8193.
        /// </summary>
        Team_Fighting_Report_War_req                          = 8165,//房主推送战报消息
        Team_Fighting_Report_War_Success_ack                  = 8194,//房主推送战报消息返回
        Giving_Contribution_req                               = 8166,//xxxx推送要求对方给予战功
        Giving_Contribution_Success_ack                       = 8167,
        Pull_Contribution_req                                 = 8168,//拉取遣送统计的数据
        Pull_Contribution_Success_ack                         = 8169,
        Get_Contribution_Rank_req                             = 8170,//拉取战功排行榜
        Get_Contribution_Rank_Success_ack                     = 8171,
        Get_WarZone_info_req                                  = 8172,//拉取WarZone的进度信息
        Get_WarZone_info_Success_ack                          = 8173,
        /// <summary>
        /// cancel_activity_expedition_success_ack at 8174 and get_activity_expedition_success_ack
        /// at 8175 have no matching request members. get_all_activity_expedition_req at 8176 has
        /// its own success reply at 8177.
        /// </summary>
        cancel_activity_expedition_success_ack                = 8174,//遣送取消成功
        get_activity_expedition_success_ack                   = 8175,//所有的活动遣送信息
        get_all_activity_expedition_req                       = 8176,//请求所有的活动遣送信息
        get_all_activity_expedition_success_ack               = 8177,

        activity_battle_group_req                             = 8178,//活动编制请求
        activity_battle_group_Success_ack                     = 8179,//活动编制返回

        /// <summary>
        /// cancellation_account is a full triple at 8180–8182, one of the few 81xx exchanges with a
        /// failure member.
        /// </summary>
        cancellation_account_req                              = 8180,//注销指定账号
        cancellation_account_success_ack                      = 8181,//注销成功
        cancellation_account_failed_ack                       = 8182,//注销失败

        /// <summary>
        /// The discipline exchanges are four request/success pairs from 8183 to 8190.
        /// get_all_discipline_info follows at 8191–8192.
        /// </summary>
        replace_discipline_data_req                           = 8183,//借指挥官数据
        replace_discipline_data_Success_ack                   = 8184,//借指挥官指挥数据返回
        start_discipline_req                                  = 8185,//指挥官上阵指挥请求
        start_discipline_Success_ack                          = 8186,//指挥官上阵指挥返回
        report_discipline_req                                 = 8187,//战报
        report_discipline_Success_ack                         = 8188,//战报返回
        cancel_discipline_req                                 = 8189,//指挥官取消指挥
        cancel_discipline_Success_ack                         = 8190,//取消指挥返回
        get_all_discipline_info_req                           = 8191,//获得所有方
        get_all_discipline_info_success_ack                   = 8192,//返回
        /// <summary>
        /// war_report_success_ack at 8193 has no member named war_report_req. Above it, only 8194
        /// (declared earlier) and 8216–8218 remain before the 9001 block.
        /// </summary>
        war_report_success_ack                                = 8193,//战报数据返回
    }
}
