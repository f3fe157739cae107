/*
 * Hosts an xLua environment as a game module. Init creates the LuaEnv, installs a custom loader
 * and built-in libraries, publishes a LogRecord global and runs the Lua start script. It then
 * caches global Lua functions as delegates, which the Update, FixedUpdate, LateUpdate and focus
 * handlers call. The env is held in an instance field and a static field that are set and cleared
 * together. The per-frame methods check the env for null, so they do nothing after Destroy or
 * after a failed Init.
 */
using UnityEngine;
using XLua;
using System;

public class LuaModule : BaseModule
{
    #region Private Member
    /// <summary>
    /// Filled from Lua globals in Init; Destroy nulls them before the env is disposed.
    /// </summary>
    private UpdateLua            _updateLua;
    private FixedUpdateLua       _fixedUpdateLua;
    private LateUpdateLua        _lateUpdateLua;
    private OnApplicationFocusLua _onApplicationFocusLua;
    private OnApplicationLostFocusLua _onApplicationLostFocusLua;
    private LuaEnv               _luaEnv = null;
	private LogRecord            _logRecord;
    private SDKCallBack          sdkCallBack = null;
    /// <summary>
    /// Static copy read through GetLuaEnv; it is null before Init and after Destroy.
    /// </summary>
    private static LuaEnv        luaEnv = null;
    #endregion

    #region LuaDelegate
    [CSharpCallLua]
    public delegate void UpdateLua(float time, float unscaledTime, float deltaTime, float unscaledDeltaTime);
    [CSharpCallLua]
    public delegate void FixedUpdateLua(float fixedDeltaTime);
    [CSharpCallLua]
    public delegate void LateUpdateLua();
    [CSharpCallLua]
    public delegate void EditorCall();
    [CSharpCallLua]
    public delegate void OnApplicationFocusLua();
    [CSharpCallLua]
    public delegate void OnApplicationLostFocusLua();
    #endregion

    #region Public Member
    public static LuaModule Instance;
    #endregion

    /// <summary>
    /// Each Lua require name is resolved to file bytes through LuaFileManager.
    /// </summary>
    private byte[] LuaLoader(ref string luaModule)
    {
        return LuaFileManager.Instance.GetLuaBytes(luaModule);
    }

    private void RegisterLuaDll(LuaEnv env)
    {
        // Registers the native cjson and proto libraries so Lua code can require them by these
        // names.
        env.AddBuildin("cjson", XLua.LuaDLL.Lua.LoadCjson);
        env.AddBuildin("proto", XLua.LuaDLL.Lua.LoadProto);
    }

	public static LuaEnv GetLuaEnv()
	{
		return luaEnv;
	}
	
    public override void Init()
    {
        // register 
        Instance = this;

        // The loader and built-ins are added before the DoString below, because the start script
        // is found through that loader.
        _luaEnv = new LuaEnv();
        luaEnv = _luaEnv;

        // add custom loader
        _luaEnv.AddLoader(LuaLoader);

        // add buildin
        RegisterLuaDll(_luaEnv);

        // CS record
        _logRecord = new LogRecord(_luaEnv);

        // add to globle
        _luaEnv.Global.Set("CS_logRecord", _logRecord);

        //start all modules
        try
        {
            // The start script is expected to define the Update, FixedUpdate, LateUpdate and focus
            // globals that are read after it.
            _luaEnv.DoString("require 'XGame.LuaStart'", "chunk", null);
        }
        catch(System.Exception e)
        {
            GLogger.Error(e.Message);
            // On failure, Destroy calls Lua DestroyGame and disposes the env, so the later
            // per-frame null checks skip all Lua calls.
            Destroy();
            GLogger.Error("Lua Init failed");
            return ;
        }
        
        // A global missing from Lua gives a null delegate here, and only the Assert below reports
        // it.
        _updateLua             = _luaEnv.Global.Get<UpdateLua>("Update");
        _fixedUpdateLua        = _luaEnv.Global.Get<FixedUpdateLua>("FixedUpdate");
        _lateUpdateLua         = _luaEnv.Global.Get<LateUpdateLua>("LateUpdate");
        _onApplicationFocusLua = _luaEnv.Global.Get<OnApplicationFocusLua>("OnApplicationFocus");
        _onApplicationLostFocusLua = _luaEnv.Global.Get<OnApplicationLostFocusLua>("OnApplicationLostFocus");

        sdkCallBack = GameContext.root.AddComponent<SDKCallBack>();
        
        // Assert
        GLogger.Assert( 
            _luaEnv != null         && 
            _updateLua != null      && 
            _fixedUpdateLua != null && 
            _lateUpdateLua != null  &&
            _onApplicationFocusLua != null &&
            _onApplicationLostFocusLua != null
        );

        // remove used resources
        LuaFileManager.Instance.RemoveUsedLuaBytes();
    }
    
    public override void Destroy()
    {
        Instance = null;
        _logRecord = null;

        if(_luaEnv != null)
        {
            _updateLua      = null;
            _fixedUpdateLua = null;
            _lateUpdateLua  = null;
            _onApplicationFocusLua = null;
            _onApplicationLostFocusLua = null;

            if(sdkCallBack != null)
            {
                // The component's own Destroy runs first, then Unity removes the component.
                sdkCallBack.Destroy();
                GameObject.Destroy(sdkCallBack);
                sdkCallBack = null;
            }
            // DestroyGame must run while the env is still alive, so it comes before Dispose.
            DestroyGame();
            _luaEnv.Dispose();
            _luaEnv = null;
            luaEnv = null;
        }

        //remove all lua resources
        LuaFileManager.Instance.RemoveAllLuaBytes();
    }
    
    public override void Update()
    {
        if (_luaEnv != null)
        {
            // Tick follows the Lua update each frame so xLua can release C# objects that Lua no
            // longer references.
            _updateLua(Time.time, Time.unscaledTime, Time.deltaTime, Time.unscaledDeltaTime);
            _luaEnv.Tick();
        }
    }
    
    public override void FixedUpdate()
    {
        if (null != _luaEnv)
        {
            _fixedUpdateLua(Time.fixedDeltaTime);
        }
    }
    
    public override void LateUpdate()
    {
        if (null != _luaEnv)
        {
            _lateUpdateLua();
            // Escape, which is also the Android back button, calls Lua ExitGame after the Lua late
            // update.
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                ExitGame();
            }
        }
    }

    public override void OnApplicationFocus()
    {
        base.OnApplicationFocus();
        if(null != _luaEnv)
        {
            _onApplicationFocusLua();
        }
    }

    public override void OnApplicationLostFocus()
    {
        base.OnApplicationLostFocus();
        if(null != _luaEnv)
        {
            _onApplicationLostFocusLua();
        }
    }

    public override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
    }

    // -------------------- lua export function ------------------------ 
    public void StartGame()
    {
        try{
            // The function is looked up on each call; a missing function or a Lua error is logged
            // and not rethrown.
            _luaEnv.Global.Get<LuaFunction>("StartGame").Call();
        }catch(System.Exception e){
            GLogger.Error("StartGame failed {0}", e.Message);
        }
    }

    public void ExitGame()
    {
        try{
            _luaEnv.Global.Get<LuaFunction>("ExitGame").Call();
        }catch(System.Exception e){
            GLogger.Error("ExitGame failed {0}", e.Message);
        }
    }

    public void DestroyGame()
    {
        try{
            _luaEnv.Global.Get<LuaFunction>("DestroyGame").Call();
        }catch(System.Exception e){
            GLogger.Error("DestroyGame failed {0}", e.Message);
        }
    }

    private void RestartGame()
    {
        // Runs full initialization again, then the Lua StartGame.
        Init();
        StartGame();
    }
    // -------------------- Csharp exposed to lua ------------------------ 
    [LuaCallCSharp(GenFlag.No)]
	public class LogRecord
	{
		private LuaEnv _luaEnv;
		private string _recordStr = System.String.Empty;
		public LogRecord(LuaEnv env)
		{
			_luaEnv = env;
		}
		
		public string DoString(string luaCode)
		{
			// The handler is subscribed only for this call, so only the logs raised by this chunk
			// are captured.
			Application.logMessageReceived += RecordLogMessage;
			string result = System.String.Empty;
			try
			{
				string valChunk = string.Empty;
				object[] args = _luaEnv.DoString(luaCode, "chunk");
				foreach (object val in args)
				{
					// Example: "return 1, 'a'" with no logs builds " 1  a ", so the method returns
					// "\n( 1  a )".
					valChunk = valChunk + " " + val + " ";
				}
				result += "(" + valChunk + ")";
			}
			catch (System.Exception e)
			{
				// On an error the exception text replaces the parenthesised values.
				result = e.ToString();
			}
			Application.logMessageReceived -= RecordLogMessage;
			result = _recordStr + "\n" + result;
			// The buffer is cleared so the next call starts with no old log text.
			_recordStr = string.Empty;
			return result;
		}
		
		private void RecordLogMessage(string message, string stackTrace, LogType type)
		{
			_recordStr += " [" + type + "]: " + message;
		}
	}
}
