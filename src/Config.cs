/// <summary>
/// Shared game-wide enums and delegates: action and actor kinds, generic callback signatures taking
/// zero to four arguments, and the condition and trigger kinds used for gear deactivation and scene
/// triggers.
/// </summary>
public enum ActionType
{
	NONE,
	PLAY_STROY,		// 剧情
	EVENT,			// 事件,函数
}
public enum ActorType
{
	ROLE,		// 角色
	MAINROLE,		// 主角
	EFFECT,		// 特效
}

public delegate void EventCallback();						//回调函数
public delegate void EventCallback<T>(T arg1);			//回调函数 1个参数
public delegate void EventCallback<T1, T2>(T1 arg1, T2 arg2);	//回调函数 2个参数
public delegate void EventCallback<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);	//回调函数 3个参数
public delegate void EventCallback<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);	//回调函数 4个参数

public enum GearDeactiveConditionType
{
    KILL_MONSTER_COUNT,
    KILL_MONSTER_BY_SPECAIL,
    GEAR_BE_ATTACK_COUNT,
    ENTER_SCENE_TIME,
}

/// <summary>
/// Explicit values keep each member's integer fixed from 0 to 11 even if members are reordered.
/// </summary>
public enum TriggerType
{
    NONE = 0,
    SERVER = 1,
    ENTER_AREA = 2,
    ENTER_SCENE = 3,
    ENTER_SCENE_LAZY = 4,
    KILL_MONSTER = 5,
    KILL_CUR_SCENE_MONSTERS = 6,
    ENTER_QUIT_AREA = 7,
    MONSTER_ACTIVE_GRUDGE = 8,
    KILL_SPECAIL_MONSTERS = 9,
    PARAMS_TRIGGER = 10,
    PARAMS_VIEW_TRIGGER = 11,
}
