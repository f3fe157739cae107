/*
 * Writes scene-wide shader state (keywords, global floats, colors, vectors and a texture) from
 * inspector fields and from lights found by tag. ApplyShaderSettings runs every Apply step, and
 * each Reset step writes fixed defaults for the same names. The first instance to start is kept in
 * Instance. A later instance copies five of its fields into Instance, applies its own settings
 * once and removes itself. Light data is read from the MainLight, FillLight and MainPointLight
 * tags at each apply, and CameraFocusPositionUpdate then moves the point light position with the
 * camera focus.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏中，所有的屏幕级的一次性Shader特性开关，或配置全局属性，都在此脚本中。
/// 对于频繁改动的值，可以每帧调用ApplyShaderSettings()函数来批量更新。
/// 反之，对于不常用的，或者固定的值，可以在设置值后Shader.SetGlobal即可，不必每帧调用ApplyShaderSettings
/// 注意：Shader中的 全局 属性，unity里头是缓存的。
/// </summary>
[ExecuteInEditMode]
public class ShaderGlobalSetter : MonoBehaviour
{

	/// <summary>
	/// Claimed by the first instance whose Start runs while it is still null.
	/// </summary>
	public static ShaderGlobalSetter Instance;

	public bool updatePerFrame = true;

	public float lightmapScale = 1.2f;

	public ShaderLOD shaderLOD = ShaderLOD.Good;

	public float pointLightOffset = 3.0f;

	public float lambertRemapMin = -1f;
	public float lambertRemapMax = 1f;

	public Color snowColor = Color.white;
	public float snowlineSharpness = 9f;
	private float snowBrightness = 1f;

	[Range(0f, 1f)]
	public float rainIntensity = 0.0f;
	public Texture2D dropletsMap;
	public float dropletsAnimSpeed = 20f;
	/// <summary>
	/// Derived from rainIntensity in CalcRainValues and not edited directly.
	/// </summary>
	private float rippleRefraction = 0.3f;
	private float rainBrightness = 1f;
	private float rainSpecScale = 1f;

	[Range(0f, 1f)]
	public float dissolveEdgeWidth = 1f;
	[Range(0.1f, 5f)]
	public float dissolveEdgeHardness = 1.5f;

	public Color xRayColor = new Color(32.0f / 255.0f, 118.0f / 255.0f, 111.0f / 255.0f, 1f);
	[Range(0f, 10f)]
	public float xRayAtten = 3.5f;
	[Range(0, 5f)]
	public float xRayInten = 1.5f;

	public Color roleAmbientColor = new Color(0.9f, 0.9f, 0.9f, 1.0f);

	/// <summary>
	/// 0.0 灰色 1.0 原图颜色
	/// </summary>
	[Range(0f, 10f)]
	public float desaturate = 1f;

	/// <summary>
	/// 打开后输出调试日志
	/// </summary>
	public bool debug = false;

	public void Start()
	{
		ProceduralFog fog = this.GetComponent<ProceduralFog>();
		// The fog component is only added on an instance that arrives after Instance exists. It is
		// seeded from the scene's RenderSettings fog values.
		if (fog == null && Instance != null)
		{
			fog = gameObject.AddComponent<ProceduralFog>();
			fog.SetEyeFogParams(
				RenderSettings.fogColor,
				RenderSettings.fogDensity,
				RenderSettings.fogStartDistance,
				RenderSettings.fogEndDistance);
		}

		if (Instance != null)
		{
			Instance.lambertRemapMin = lambertRemapMin;
			Instance.lambertRemapMax = lambertRemapMax;
			Instance.dropletsMap = dropletsMap;
			Instance.lightmapScale = lightmapScale;
			Instance.desaturate = desaturate;
			// Applies this component's own field values, not Instance's, before the component
			// removes itself.
			this.ApplyShaderSettings();
			// Only the component is destroyed. A ProceduralFog added above stays on the
			// GameObject.
			Destroy(this);
			return;
		}

		Instance = this;
		this.ApplyShaderSettings();

	}

	public void Update()
	{
		
	}
  /// <summary>
  /// Order matters. ApplyGlobalMacroDefinition enables _MATCAP, and ApplyMatCapSettings, which runs
  /// later, disables it again, so the net result is _MATCAP off.
  /// </summary>
  public void ApplyShaderSettings()
	{
		this.ApplyCommonShaderSettings();
		this.ApplyGlobalMacroDefinition();
		this.ApplyMainLightSettings();
		this.ApplyFillLightSettings();
		this.ApplyPointLightSettings();
		this.ApplyMatCapSettings();
		this.ApplyRainSettings();
		this.ApplySnowSettings();
		this.ApplyDissolveSettings();
		this.ApplyXRaySettings();
		this.ApplyUILightSettings();
		this.ApplyLightMap();
	}

	/// <summary>
	/// Shadow keywords are only set here, and ApplyShaderSettings does not touch them.
	/// </summary>
	public void ResetShaderSettings()
	{
		Shader.EnableKeyword("ACTOR_SHADOW_OFF");
		Shader.DisableKeyword("ACTOR_SHADOW_ON");
		this.ResetCommonShaderSettings();
		this.ResetGlobalMacroDefinition();
		this.ResetMainLightSettings();
		this.ResetFillLightSettings();
		this.ResetPointLightSettings();
		this.ResetMatCapSettings();
		this.ResetSnowSettings();
		this.ResetRainSettings();
		this.ResetDissolveSettings();
		this.ResetXRaySettings();
		this.ResetUILightSettings();
	}
	public void ApplyLightMap()
	{
		// Reset does not disable this keyword, so it stays on once any apply has run.
		Shader.EnableKeyword("DYNAMIC_LIGHTMAP_ON");
	}
	public void ApplyUILightSettings()
	{
		Shader.SetGlobalColor("g_RoleAmbientColor", roleAmbientColor);
	}
	public void ResetUILightSettings()
	{
		ApplyUILightSettings();
	}
	/// <summary>
	/// X-Ray战斗效果参数
	/// </summary>
	public void ApplyXRaySettings()
	{
		Shader.SetGlobalColor("g_XRayColor", xRayColor);
		Shader.SetGlobalFloat("g_XRayFresnelAttenuation", xRayAtten);
		Shader.SetGlobalFloat("g_XRayFresnelIntensity", xRayInten);
	}
	public void ResetXRaySettings()
	{
		this.ApplyXRaySettings();
	}

	/// <summary>
	/// Linear in the intensity: at 0.5 the ripple refraction is 1.5, the brightness 0.75 and the
	/// specular scale 1.5.
	/// </summary>
	void CalcRainValues(float rainInten)
	{
		rippleRefraction = Mathf.Lerp(0.0f, 3.0f, rainInten);
		rainBrightness = Mathf.Lerp(1.0f, 0.5f, rainInten);
		rainSpecScale = Mathf.Lerp(1.0f, 2.0f, rainInten);
	}

	private void ApplyRainSettings()
	{
		// Compares the enum's numeric order, so any LOD below Good turns the rain keyword off and
		// sets no rain values.
		if (shaderLOD < ShaderLOD.Good)
		{
			Shader.DisableKeyword("RAIN_DROP_ON");
			return;
		}
		if (rainIntensity > 0f)
		{
			// With no droplet map the keyword is turned off, but the rain globals below are still
			// set, including a null texture.
			if(dropletsMap!=null)
			{
				Shader.EnableKeyword("RAIN_DROP_ON");
			}
			else
			{
				Debug("水滴贴图不能为空！;");
				Shader.DisableKeyword("RAIN_DROP_ON");
			}
		} 
		else 
		{
			Shader.DisableKeyword("RAIN_DROP_ON");
			return;
		}

		this.CalcRainValues(rainIntensity);
		Shader.SetGlobalFloat("g_RainIntensity", rainIntensity);
		Shader.SetGlobalFloat("g_DropletsAnimSpeed", dropletsAnimSpeed);
		Shader.SetGlobalFloat("g_RippleRefraction", rippleRefraction);
		Shader.SetGlobalFloat("g_RainBrightness", rainBrightness);
		Shader.SetGlobalFloat("g_RainSpecScale", rainSpecScale);
		Shader.SetGlobalTexture("g_DropletsMap", dropletsMap);
	}

	private void ResetRainSettings()
	{
		// RAIN_DROP_OFF is only enabled here. ApplyRainSettings never disables it.
		Shader.EnableKeyword("RAIN_DROP_OFF");
		Shader.DisableKeyword("RAIN_DROP_ON");

		this.CalcRainValues(0f);
		Shader.SetGlobalFloat("g_RainIntensity", 0f);
		Shader.SetGlobalFloat("g_DropletsAnimSpeed", dropletsAnimSpeed);
		Shader.SetGlobalFloat("g_RippleRefraction", rippleRefraction);
		Shader.SetGlobalFloat("g_RainBrightness", rainBrightness);
		Shader.SetGlobalFloat("g_RainSpecScale", rainSpecScale);
		Shader.SetGlobalTexture("g_DropletsMap", null);
	}

	[Range(0f, 1f)]
	public float snowIntensity = 0.0f;
	private void ApplySnowSettings()
	{
		if (shaderLOD < ShaderLOD.Good)
		{
			Shader.DisableKeyword("SNOW_ON");
			return;
		}
		if (snowIntensity > 0f)
		{
			Shader.EnableKeyword("SNOW_ON");
		}
		else
		{
			Shader.DisableKeyword("SNOW_ON");
		}
		Shader.SetGlobalFloat("g_SnowlineSharpness", snowlineSharpness);
		Shader.SetGlobalFloat("g_SnowIntensity", snowIntensity);
		Shader.SetGlobalColor("g_SnowColor", snowColor);
		// Brightness rises from 1 to 1.15 with intensity, so an intensity of 0.5 gives 1.075.
		Shader.SetGlobalFloat("g_SnowBrightness", Mathf.Lerp(1.0f, 1.15f, snowIntensity));
	}

	private void ResetSnowSettings()
	{
		Shader.DisableKeyword("SNOW_ON");
		// g_SnowColor is left as it was on reset.
		Shader.SetGlobalFloat("g_SnowlineSharpness", 9f);
		Shader.SetGlobalFloat("g_SnowIntensity", 0);
		Shader.SetGlobalFloat("g_SnowBrightness", 1.0f);
	}


	/// <summary>
	/// Always turns MatCap off. The message is logged only when debug is on.
	/// </summary>
	private void ApplyMatCapSettings()
	{
		this.Debug("MatCapTex 为空，将不启用MatCap;");
		this.ResetMatCapSettings();
		return;
	}

	private void ResetMatCapSettings()
	{
		Shader.DisableKeyword("_MATCAP");
	}

	private void ApplyCommonShaderSettings()
	{
		Shader.SetGlobalFloat("g_LightmapScale", lightmapScale);
		// The enum's numeric value becomes the global shader LOD cap, so shaders above that LOD
		// are not used.
		Shader.globalMaximumLOD = (int)shaderLOD;
		Shader.SetGlobalFloat("tempOMin", lambertRemapMin);
		Shader.SetGlobalFloat("tempOMax", lambertRemapMax);
		Shader.SetGlobalFloat("g_desaturate", desaturate);
	}

	private void ResetCommonShaderSettings()
	{
		Shader.SetGlobalFloat("g_LightmapScale", 1.2f);
		Shader.SetGlobalFloat("tempOMin", -1f);
		Shader.SetGlobalFloat("tempOMax", 1f);

		// The UI remap values are only written on reset, never on apply.
		Shader.SetGlobalFloat("g_UItempOMin", -1f);
		Shader.SetGlobalFloat("g_UItempOMax", 1f);
		Shader.SetGlobalFloat("g_desaturate", 1f);
	}

	private void ApplyGlobalMacroDefinition()
	{
		Shader.EnableKeyword("_FILLLIGHT");
		Shader.EnableKeyword("_MATCAP");
		Shader.EnableKeyword("_GLITTER");
		Shader.EnableKeyword("_GLITTER_SIMPLE");
		Shader.EnableKeyword("_DISSOLVE");
	}

	private void ResetGlobalMacroDefinition()
	{
		Shader.DisableKeyword("_FILLLIGHT");
		Shader.DisableKeyword("_MATCAP");
		Shader.DisableKeyword("_GLITTER");
		Shader.DisableKeyword("_GLITTER_SIMPLE");
		Shader.DisableKeyword("_DISSOLVE");
	}

	private void ApplyDissolveSettings()
	{
		Shader.SetGlobalFloat("g_DissolveEdgeWidth", this.dissolveEdgeWidth);
		Shader.SetGlobalFloat("g_DissolveEdgeHardness", this.dissolveEdgeHardness);
	}

	private void ResetDissolveSettings()
	{
		Shader.SetGlobalFloat("g_DissolveEdgeWidth", 1f);
		Shader.SetGlobalFloat("g_DissolveEdgeHardness", 1.5f);
	}


	/// <summary>
	/// Holds the light's raw forward vector. The shader receives the negated, normalized vector
	/// instead. It falls back to (-0.5, -1, 0.5) when there is no tagged object or no Light
	/// component.
	/// </summary>
	private Vector3 _mainLightFwd;
	public Vector3 mainLightForward
	{
		get
		{
			return this._mainLightFwd;
		}
	}
	private void ApplyMainLightSettings()
	{
		GameObject mainLight = GameObject.FindGameObjectWithTag("MainLight");
		// With no tagged object the shader receives (1, 1, 1, 1), because this default is not
		// normalized.
		Vector3 neMainLightForward = Vector3.one;
		UnityEngine.Light lt = null;
		if (mainLight != null)
		{
			// A tagged object without a Light still supplies the direction, but the color stays
			// white and the intensity 1.
			neMainLightForward = -Vector3.Normalize(mainLight.transform.forward);
			lt = mainLight.GetComponent<Light>();
			if (lt == null)
			{
				this._mainLightFwd = new Vector3(-0.5f, -1, 0.5f);
				this.Debug("没找到主光的Light组件，光颜色默认设置为白色，强度设置为1;");
			}
			else
			{
				this._mainLightFwd = mainLight.transform.forward;
			}
		}
		else
		{
			this._mainLightFwd = new Vector3(-0.5f, -1, 0.5f);
			this.Debug("没找到mainLight,是否忘记设置Tag?");
		}

		var neMainLightDir = new Vector4(neMainLightForward.x, neMainLightForward.y, neMainLightForward.z, 1.0f);

		Shader.SetGlobalVector("g_WorldMainLightPos", neMainLightDir);

		Color mainLightColor = Color.white;
		float mainLightIntensity = 1f;
		if (lt != null)
		{
			mainLightColor = lt.color;
			mainLightIntensity = lt.intensity;
		}
		Shader.SetGlobalColor("g_MainLightColor", mainLightColor);
		Shader.SetGlobalFloat("g_MainLightIntensity", mainLightIntensity);

	}
	private void ResetMainLightSettings()
	{
		Shader.SetGlobalVector("g_WorldMainLightPos", Vector4.zero);
		Shader.SetGlobalColor("g_MainLightColor", Color.black);
		Shader.SetGlobalFloat("g_MainLightIntensity", 1f);
	}

	private void ApplyFillLightSettings()
	{
		GameObject fillLight = GameObject.FindGameObjectWithTag("FillLight");
		Vector3 fillLightForward = Vector3.one;
		UnityEngine.Light lt = null;
		if (fillLight != null)
		{
			// Same scheme as the main light: the negated, normalized forward, (1, 1, 1) when the
			// tag is missing, and white at intensity 1 without a Light.
			fillLightForward = -Vector3.Normalize(fillLight.transform.forward);
			lt = fillLight.GetComponent<Light>();
			if (lt == null)
			{
				this.Debug("没找到补光的Light组件，补光颜色默认设置为白色,强度设置为1");
			}
		}
		else
		{
			this.Debug("没找到fillLight,是否忘记设置Tag?");
		}
		var fillLightDir = new Vector4(fillLightForward.x, fillLightForward.y, fillLightForward.z, 1.0f);
		Shader.SetGlobalVector("g_WorldFillLightPos", fillLightDir);

		Color fillLightColor = Color.white;
		float fillLightIntensity = 1f;
		if (lt != null)
		{
			fillLightColor = lt.color;
			fillLightIntensity = lt.intensity;
		}
		Shader.SetGlobalColor("g_FillLightColor", fillLightColor);
		Shader.SetGlobalFloat("g_FillLightIntensity", fillLightIntensity);
	}
	private void ResetFillLightSettings()
	{
		Shader.SetGlobalVector("g_WorldFillLightPos", Vector4.zero);
		Shader.SetGlobalColor("g_FillLightColor", Color.black);
		Shader.SetGlobalFloat("g_FillLightIntensity", 1f);
	}

	/// <summary>
	/// applyPointLightSettings对所有模型生效
	/// </summary>
	private void ApplyPointLightSettings()
	{
		// A missing tag or Light component falls back to the reset values and POINTLIGHT_OFF.
		// g_PointLightPos is not set here. CameraFocusPositionUpdate sets it.
		GameObject pointLight = GameObject.FindGameObjectWithTag("MainPointLight");
		Light pointLightComp;
		if (pointLight != null)
		{
			pointLightComp = pointLight.GetComponent<Light>();
			if (pointLightComp == null)
			{
				this.ResetPointLightSettings();
				return;
			}
		}
		else
		{
			this.ResetPointLightSettings();
			return;
		}

		Shader.EnableKeyword("POINTLIGHT_ON");
		Shader.DisableKeyword("POINTLIGHT_OFF");
		Shader.SetGlobalFloat("g_PointLightRange", pointLightComp.range);
		Shader.SetGlobalFloat("g_PointLightIntensity", pointLightComp.intensity);
		Shader.SetGlobalColor("g_PointLightColor", pointLightComp.color);
	}

	private void ResetPointLightSettings()
	{
		Shader.EnableKeyword("POINTLIGHT_OFF");
		Shader.DisableKeyword("POINTLIGHT_ON");
		Shader.SetGlobalFloat("g_PointLightRange", 0f);
		Shader.SetGlobalFloat("g_PointLightIntensity", 1f);
		Shader.SetGlobalColor("g_PointLightColor", Color.black);
		Shader.SetGlobalVector("g_PointLightPos", Vector4.zero);
	}

	public void CameraFocusPositionUpdate(Vector3 focusPos)
	{
		if (Shader.IsKeywordEnabled("POINTLIGHT_ON"))
		{
			// For example, a focus at (10, 0, 5) with an offset of 3 gives (10, 3, 5). The
			// implicit conversion to Vector4 sets w to 0.
			Shader.SetGlobalVector("g_PointLightPos", focusPos + Vector3.up * pointLightOffset);
		}
	}

	/// <summary>
	/// Hides the Debug name inside this class. Messages reach BaseLogger only when the debug field
	/// is true.
	/// </summary>
	private void Debug(string msg)
	{
		if (this.debug)
		{
			BaseLogger.Info(msg);
		}
	}
}
