-- The start script: the globals that LuaModule and SDKCallBack call.

function StartGame()
end

function Update(time, unscaledTime, deltaTime, unscaledDeltaTime)
end

function FixedUpdate(fixedDeltaTime)
end

function LateUpdate()
end

function OnApplicationFocus()
end

function OnApplicationLostFocus()
end

function ExitGame()
    CS.UnityEngine.Application.Quit()
end

function DestroyGame()
end

function SDK_CallBack(method, param)
end
