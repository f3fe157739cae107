using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start: the host puts it on the root GameObject. It sets up the game context and the SDK,
/// runs the modules and ticks the managers that are not MonoBehaviours.
/// </summary>
public class GameMain : MonoBehaviour
{
    private List<BaseModule> _modules = new List<BaseModule>();

    void Awake()
    {
        GameContext.root = gameObject;
        DontDestroyOnLoad(gameObject);
        GameContext.Init();
        SDK.Init(gameObject);
        UnitProxyMgr.Instance.Init();

        var luaModule = new LuaModule();
        _modules.Add(luaModule);
        luaModule.Init();
        luaModule.StartGame();
    }

    void Update()
    {
        GameContext.Update();
        InputManager.Instance.Update();
        foreach (var module in _modules)
        {
            module.Update();
        }
        UnitProxyMgr.Instance.Update(Time.deltaTime);
    }

    void FixedUpdate()
    {
        foreach (var module in _modules)
        {
            module.FixedUpdate();
        }
    }

    void LateUpdate()
    {
        foreach (var module in _modules)
        {
            module.LateUpdate();
        }
        CameraControl.Instance.OnUpdate(Time.deltaTime);
    }

    void OnApplicationFocus(bool focus)
    {
        foreach (var module in _modules)
        {
            if (focus)
            {
                module.OnApplicationFocus();
            }
            else
            {
                module.OnApplicationLostFocus();
            }
        }
    }

    void OnApplicationQuit()
    {
        UnitProxyMgr.Instance.Destroy();
        foreach (var module in _modules)
        {
            module.OnApplicationQuit();
            module.Destroy();
        }
    }
}
