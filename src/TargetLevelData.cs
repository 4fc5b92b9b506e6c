/*
 * Holds two weighted action tables per difficulty level and turns a roll from 0 to 99 into an
 * action by summing weights in turn until the roll falls below the running total. Every normal
 * table and every non-empty special table sums to 100, so any roll in range lands on an entry.
 * Levels 1 and 2 have no special moves, and higher levels add rarer moves, with ROCKET appearing
 * only from level 5.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetLevelData {

    private Dictionary<TARGET_ACTION ,int> _normalAction;
    private Dictionary<TARGET_ACTION ,int> _specialAction;

    /// <summary>
    /// Only LEVEL_1 to LEVEL_6 fill the tables; any other value leaves both fields null.
    /// </summary>
    public TargetLevelData(TARGET_LEVEL level){
        switch(level){
        case TARGET_LEVEL.LEVEL_1:
            _normalAction = new Dictionary<TARGET_ACTION, int>{
                {TARGET_ACTION.DASH, 50},
                {TARGET_ACTION.WALK, 50},
            };
            _specialAction = new Dictionary<TARGET_ACTION, int>{
            };
            break;
        case TARGET_LEVEL.LEVEL_2:
            _normalAction = new Dictionary<TARGET_ACTION, int>{
                {TARGET_ACTION.DASH, 35},
                {TARGET_ACTION.WALK, 60},
                {TARGET_ACTION.STOP, 5}
            };
            _specialAction = new Dictionary<TARGET_ACTION, int>{
            };
            break;
        case TARGET_LEVEL.LEVEL_3:
            _normalAction = new Dictionary<TARGET_ACTION, int>{
                {TARGET_ACTION.DASH, 35},
                {TARGET_ACTION.WALK, 55},
                {TARGET_ACTION.STOP, 5},
                {TARGET_ACTION.BACK, 5},
            };
            _specialAction = new Dictionary<TARGET_ACTION, int>{
                {TARGET_ACTION.CARVING_ALONG, 100},
            };
            break;
        case TARGET_LEVEL.LEVEL_4:
            _normalAction = new Dictionary<TARGET_ACTION, int>{
                {TARGET_ACTION.DASH, 35},
                {TARGET_ACTION.WALK, 50},
                {TARGET_ACTION.STOP, 5},
                {TARGET_ACTION.BACK, 5},
                {TARGET_ACTION.STUMBLE, 5}
            };
            _specialAction = new Dictionary<TARGET_ACTION, int>{
                {TARGET_ACTION.CARVING_ALONG, 40},
                {TARGET_ACTION.BRIDGE, 40},
                {TARGET_ACTION.HANDSPRING, 20},
            };
            break;
        case TARGET_LEVEL.LEVEL_5:
            _normalAction = new Dictionary<TARGET_ACTION, int>{
                {TARGET_ACTION.DASH, 35},
                {TARGET_ACTION.WALK, 50},
                {TARGET_ACTION.STOP, 5},
                {TARGET_ACTION.BACK, 5},
                {TARGET_ACTION.STUMBLE, 5}
            };
            _specialAction = new Dictionary<TARGET_ACTION, int>{
                {TARGET_ACTION.CARVING_ALONG, 30},
                {TARGET_ACTION.BRIDGE, 30},
                {TARGET_ACTION.HANDSPRING, 25},
                {TARGET_ACTION.ROCKET, 15},
            };
            break;
        case TARGET_LEVEL.LEVEL_6:
            _normalAction = new Dictionary<TARGET_ACTION, int>{
                {TARGET_ACTION.DASH, 30},
                {TARGET_ACTION.WALK, 50},
                {TARGET_ACTION.STOP, 10},
                {TARGET_ACTION.BACK, 5},
                {TARGET_ACTION.STUMBLE, 5}
            };
            _specialAction = new Dictionary<TARGET_ACTION, int>{
                {TARGET_ACTION.CARVING_ALONG, 25},
                {TARGET_ACTION.BRIDGE, 25},
                {TARGET_ACTION.HANDSPRING, 25},
                {TARGET_ACTION.ROCKET, 25},
            };
            break;
        }
    }

    /// <summary>
    /// True only when the level has special moves, which is levels 3 to 6.
    /// </summary>
    public bool getSpecialFlg(){
        bool flg = false;
        if(_specialAction.Count>0){
            flg = true;
        }
        return flg;
    }

    /// <summary>
    /// Example for LEVEL_2 with entries visited as written: roll 20 is below 35 and gives DASH,
    /// roll 40 passes 35 but is below 95 and gives WALK, and roll 97 is below the final total of
    /// 100 and gives STOP.
    /// </summary>
    public TARGET_ACTION getNormalActionLottery(int number){
        int nowNumber = 0;
        foreach(KeyValuePair<TARGET_ACTION, int> pair in _normalAction){
            nowNumber += pair.Value;
            if(number < nowNumber){
                return pair.Key;
            }
        }
        // Reached only when the roll is at or above the table's total weight, such as a roll
        // outside 0 to 99.
        return TARGET_ACTION.DASH;
    }

    /// <summary>
    /// Same walk over the special table; for LEVEL_4 a roll of 85 passes the totals 40 and 80 and
    /// lands on HANDSPRING at 100.
    /// </summary>
    public TARGET_ACTION getSpecialActionLottery(int number){
        int nowNumber = 0;
        foreach(KeyValuePair<TARGET_ACTION, int> pair in _specialAction){
            nowNumber += pair.Value;
            if(number < nowNumber){
                return pair.Key;
            }
        }
        return TARGET_ACTION.DASH;
    }
}
