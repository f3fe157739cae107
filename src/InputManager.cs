/*
 * Turns the WASD keys into an eight-way move direction and fires callbacks for key releases. Each
 * Update, the held keys choose a direction, and OnDirectionInput stores it, calls
 * OnKeyJoyStickUpdate and sets changeDir and pressKey. On the first frame with no direction after
 * one that had a direction, OnKeyJoyStickEnd fires once. Registered per-key actions then run on
 * the frame their key is released. Nothing happens while active is false.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputManager : Singleton<InputManager>
{
	public Vector2 mMoveDir;
	public bool changeDir;
	public bool active = true;
	public bool pressKey = false;

	[XLua.CSharpCallLua]
	public System.Action OnKeyJoyStickEnd;
	[XLua.CSharpCallLua]
	public System.Action<float , float> OnKeyJoyStickUpdate;
	protected Dictionary<KeyCode , System.Action> keyActions;

	public void Destroy()
	{
		this.OnKeyJoyStickEnd = null;
		this.OnKeyJoyStickUpdate = null;
		if (keyActions != null)
			keyActions.Clear();
	}
	public void Update()
	{
		if (!active)
			return;
		this.changeDir = false;
		// W beats S and A beats D when both are held. The vector is not normalized, so a diagonal
		// such as (-1,1) has a length of about 1.41.
		if (Input.GetKey(KeyCode.W))
		{
			if (Input.GetKey(KeyCode.A))
			{
				OnDirectionInput(-1 , 1);
			}
			else if(Input.GetKey(KeyCode.D))
			{
				OnDirectionInput(1 , 1);
			}
			else
			{
				OnDirectionInput(0 , 1);
			}
		}
		else if (Input.GetKey(KeyCode.S))
		{
			if (Input.GetKey(KeyCode.A))
			{
				OnDirectionInput(-1 , -1);
			}
			else if(Input.GetKey(KeyCode.D))
			{
				OnDirectionInput(1 , -1);
			}
			else
			{
				OnDirectionInput(0 , -1);
			}
		}
		else
		{
			if (Input.GetKey(KeyCode.A))
			{
				OnDirectionInput(-1 , 0);
			}
			else if(Input.GetKey(KeyCode.D))
			{
				OnDirectionInput(1 , 0);
			}
		}
		// pressKey carries over from earlier frames while changeDir is reset each frame, so this
		// branch runs only once when the keys are let go.
		if (pressKey && !this.changeDir)
		{
			if (this.OnKeyJoyStickEnd != null)
				this.OnKeyJoyStickEnd();
			this.pressKey = false;
		}
		if (keyActions != null)
		{
			// Actions run during enumeration, so an action that changes keyActions while this loop
			// runs makes MoveNext throw.
			var e = this.keyActions.GetEnumerator();
			while (e.MoveNext())
			{
				var pair = e.Current;
				if (Input.GetKeyUp(pair.Key))
                    e.Current.Value();
			}
		}
	}

	public void RegisterAction(KeyCode keyCode , System.Action action)
    {
		if (keyActions == null)
		{
			keyActions = new Dictionary<KeyCode, System.Action>();
		}
		// Dictionary.Add throws on a key that is already registered, so each key can hold only one
		// action.
		keyActions.Add(keyCode , action);
    }

	protected void OnDirectionInput(float x, float y)
	{
		this.mMoveDir.Set(x , y) ;
		if (this.OnKeyJoyStickUpdate != null)
		{
			this.OnKeyJoyStickUpdate(x , y);
		}
		this.changeDir = true;
		this.pressKey = true;
	}
}
