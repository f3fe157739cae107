/*
 * Holds a width and height and picks the render size. FindGood takes the design size closest in
 * aspect to the device, scales the device size toward it within [minScale, 1], and ApplyToScreen
 * sets the result. DeviceDefault keeps the native screen size across such changes: it reads the
 * screen again only when the screen does not show the size last applied.
 */
using UnityEngine;

/// <summary>
/// A screen resolution, and the choice of the one the game renders at from the device's size,
/// the design sizes and the screen density.
/// </summary>
public struct Resolution
{
    public int width;
    public int height;

    public Resolution(int width, int height)
    {
        this.width = width;
        this.height = height;
    }

    private static Resolution _device;
    private static Resolution _applied;

    // The screen's size, kept while the screen shows a size that ApplyToScreen set.
    public static Resolution DeviceDefault
    {
        get
        {
            if (_device.width <= 0 || Screen.width != _applied.width || Screen.height != _applied.height)
            {
                _device = new Resolution(Screen.width, Screen.height);
            }
            return _device;
        }
    }

    public static Resolution WideScreenDefault
    {
        get { return new Resolution(ApplicationConfig.ResolutionW, ApplicationConfig.ResolutionH); }
    }

    public static Resolution NormalScreenDefault
    {
        // Gives the 4:3 width by integer math, so a height of 720 gives 960x720.
        get { return new Resolution(ApplicationConfig.ResolutionH * 4 / 3, ApplicationConfig.ResolutionH); }
    }

    private float aspect
    {
        get { return height > 0 ? (float)width / height : 0f; }
    }

    private Resolution Scale(float scale)
    {
        return new Resolution(Mathf.RoundToInt(width * scale), Mathf.RoundToInt(height * scale));
    }

    public static Resolution MatchDpi(Resolution resolution, float dpi, int targetDpi)
    {
        // Scales by target/dpi only when the screen is denser than a positive target. For example,
        // 1920x1080 at 320 dpi with a target of 160 gives 960x540.
        if (dpi <= targetDpi || targetDpi <= 0)
        {
            return resolution;
        }
        return resolution.Scale(targetDpi / dpi);
    }

    public static Resolution FindGood(Resolution wide, Resolution normal, Resolution device, float minScale, float referenceDpi, int referenceTargetDpi)
    {
        if (device.width <= 0 || device.height <= 0)
        {
            return device;
        }
        Resolution design = Mathf.Abs(device.aspect - wide.aspect) <= Mathf.Abs(device.aspect - normal.aspect) ? wide : normal;
        // Takes the larger ratio, so both design dimensions are reached. For example, a 2400x1080
        // device and a 1280x720 design give max(0.533, 0.667) = 0.667, which is 1600x720.
        float scale = Mathf.Max((float)design.width / device.width, (float)design.height / device.height);
        if (referenceDpi > 0 && referenceTargetDpi > 0)
        {
            scale = Mathf.Max(scale, referenceTargetDpi / referenceDpi);
        }
        // Clamping to at most 1 means the device size is never scaled up. A reference of 160
        // target dpi at 320 dpi keeps the scale at 0.5 or above.
        return device.Scale(Mathf.Clamp(scale, minScale, 1f));
    }

    public static void ApplyToScreen(Resolution resolution)
    {
        if (resolution.width > 0 && resolution.height > 0)
        {
            // DeviceDefault is read before _applied changes, so _device holds the size shown
            // before this call.
            _device = DeviceDefault;
            Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
            _applied = resolution;
        }
    }

    public override string ToString()
    {
        return width + "x" + height;
    }
}
