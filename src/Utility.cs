/*
 * Shared enums for quality and shader level, monster, scene, camp, point and area kinds, tooltip
 * placement and scene trigger effects, plus a per-frame update interface.
 */
using UnityEngine;
using System;

public enum QualityLevel
{
    Low,
    Medium,
    High
}
public enum ShaderLOD
{
    /// <summary>
    /// The explicit LOD numbers rise from Fastest to Fantastic, so comparing members as integers
    /// ranks them from cheapest to richest.
    /// </summary>
    Fastest = 100,
    Fast = 150,
    Simple = 200,
    Good = 300,
    Beautiful = 400,
    Fantastic = 800,
}
public enum MonsterType
{
    MONSTER,  // 怪物
    NPC, // NPC
    COLLECTION,
    TOWER,
    FLAG,
    ITEM,
    RESOURCE,   //资源类怪物
    JUMPBOX,
}
public enum SceneType
{
    WORLD_MAP,
    FIGHT_MAP,
    FB_MAP,
}

public interface IUpdate
{
    /// <summary>
    /// dt is the elapsed time that the caller passes in for this update.
    /// </summary>
    void OnUpdate(float dt);
}

public enum LoadAssetBundleType
{
    WWW,
    LoadFromFile
}

/// <summary>
/// Camps 3 to 10 are numbered placeholders alongside the named none, blue and red camps.
/// </summary>
public enum SceneCampType
{
    KCAMP_NONE = 0,
    KCAMP_BLUE = 1,
    KCAMP_RED = 2,
    KCAMP_OTHER_3 = 3,
    KCAMP_OTHER_4 = 4,
    KCAMP_OTHER_5 = 5,
    KCAMP_OTHER_6 = 6,
    KCAMP_OTHER_7 = 7,
    KCAMP_OTHER_8 = 8,
    KCAMP_OTHER_9 = 9,
    KCAMP_OTHER_10 = 10,
}

public enum PointType
{
    BORN_POINT = 0,
    POSITION_POINT = 1,
    POSITION_LANDING_POINT = 2,
    FRIEND_BORN_POINT = 3,
    ENEMY_BORN_POINT = 4,
    MINI_MAP_POINT_S = 5,
    MINI_MAP_POINT_E = 6,
	FLY_LANDING_POINT = 7,
}


[Serializable]
public enum UTTPlaceH
{
    Left,
    Right
}
[Serializable]
public enum UTTPlaceV
{
    Top,
    Bottom
}


public enum SceneTriggerEffectType
{
    视野内显示 = 0,     //隐藏，到达一定距离后显示
    动态障碍物 = 1,    //动态障碍物
    跳一跳副本使用 = 2,    //各个轮次显示    
}

public enum SceneTriggerEffectCondType
{
    未完成任务 = 0,     //根据玩家任务或玩法是否完成显示
    击杀第几波怪显示 = 1,
    第几波中某阶段显示 = 2,    
    每轮倒计时阶段显示 = 3,
    花田状态 = 4,
}

public enum SceneAreaType
{
    DEFAULT = 0,
    GLASS = 1,      //玻璃地板
    SECURITY = 2,   //安全区
    GROUP = 3,      //组队
    FLY = 4,        //飞行区
    FISH = 5,       //捕鱼
    TRANSFER = 6,   //传送点
	SIT = 7,		//坐区
}
