/*
 * Extension methods that shorten common Unity chores: null checks, activation, single-axis
 * position changes, clip speed, array joining, graying UI elements and alpha fades with DOTween.
 * Graying works as a pair of calls: disabling takes a gray material from MaterialManager and hands
 * back any material already set, and enabling hands back the current material and clears it.
 * Activation goes through GameUtility rather than calling SetActive directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

/// <summary>
/// 各种扩展方法
/// </summary>
public static class Extensions
{
    #region UnityEngine.Object

    /// <summary>
    /// 判断UnityEngine.Object是否为空
    /// </summary>
    public static bool IsNull(this UnityEngine.Object o)
    {
        // Uses UnityEngine.Object's overloaded equality, so a destroyed object also counts as
        // null, unlike a plain reference check.
        return o == null;
    }

    #endregion

    #region GameObject and Transform

    /// <summary>
    /// 激活GameObject
    /// </summary>
    public static void SetGOActive(this GameObject t, bool active)
    {
            // A GameObject's gameObject is itself, so both overloads end in the same SetActiveSelf
            // call.
            t.gameObject.SetActiveSelf(active);
    }

    public static void SetGOActive(this Component t, bool active)
    {
        t.gameObject.SetActiveSelf(active);
    }

    public static void SetActiveSelf(this GameObject t, bool active)
    {
        GameUtility.SetActiveSelf(t, active);
    }

    public static void SetPositionX(this Transform t, float newX)
    {
        // Transform.position returns a copy of the Vector3 struct, so one axis cannot be assigned
        // in place; the whole vector is rebuilt with the other two axes kept.
        t.position = new Vector3(newX, t.position.y, t.position.z);
    }

    public static void SetPositionY(this Transform t, float newY)
    {
        t.position = new Vector3(t.position.x, newY, t.position.z);
    }

    public static void SetPositionZ(this Transform t, float newZ)
    {
        t.position = new Vector3(t.position.x, t.position.y, newZ);
    }

    public static float GetPositionX(this Transform t)
    {
        return t.position.x;
    }

    public static float GetPositionY(this Transform t)
    {
        return t.position.y;
    }

    public static float GetPositionZ(this Transform t)
    {
        return t.position.z;
    }

    public static void SetAnchoredPositionY(this RectTransform t, float newY)
    {
        t.anchoredPosition = new Vector2(t.anchoredPosition.x, newY);
    }

    #endregion

    #region Animation

    public static void SetSpeed(this Animation anim, float newSpeed)
    {
        // Only the state of the default clip, looked up by its name, gets the new speed; other
        // clips in the Animation keep theirs.
        anim[anim.clip.name].speed = newSpeed;
    }

    #endregion

    #region System.Array

    public static T[] ArrayConcat<T>(this T[] srcArr, T[] addArr)
    {
        int srcLen = srcArr.Length;
        // Example: srcArr [1,2] and addArr [3] give a new length-3 array [1,2,3]; neither input is
        // changed.
        T[] dstArr = new T[srcLen + addArr.Length];
        for (int i = 0; i < srcArr.Length; ++i)
        {
            dstArr[i] = srcArr[i];
        }
        for (int i = 0; i < addArr.Length; ++i)
        {
            // Offsetting by srcLen places the added items right after the copied source items.
            dstArr[i + srcLen] = addArr[i];
        }
        return dstArr;
    }

    #endregion

    #region UnityEngine.UI

    public static void SetEnabled(this Button button, bool enabled, bool setText = true)
    {
        button.enabled = enabled;
        button.interactable = enabled;
        // Looked up once, before enabled is checked, so both branches act on the same first Text
        // under the button.
        Text text = button.GetComponentInChildren<Text>();
        if (!button.enabled)
        {
            if (button.image != null)
            {
                // The old material is handed back to MaterialManager before being replaced, so
                // disabling twice does not keep the earlier gray material.
                if (button.image.material != null)
                    MaterialManager.DisposeMaterial(button.image.material);
                button.image.material = MaterialManager.GetMaterial(ShaderManager.GRAY_SHADER);        // 添加灰色材质
                // Text is grayed only when the button also has an image and setText is true.
                if (text != null && setText)
                {
                    if (text.material != null)
                        MaterialManager.DisposeMaterial(text.material);
                    text.material = MaterialManager.GetMaterial(ShaderManager.GRAY_SHADER);
                }
            }
        }
        else
        {
            if (button.image != null)
            {
                MaterialManager.DisposeMaterial(button.image.material);
                // Setting a Graphic's material to null makes it use its default material again,
                // which undoes the gray look.
                button.image.material = null;

                if (text != null && setText)
                {
                    MaterialManager.DisposeMaterial(text.material);
                    text.material = null;
                }
            }
        }
    }

    /// <summary>
    /// Same gray and restore steps as for Button, for an Image without text.
    /// </summary>
    public static void SetEnabled(this Image image, bool enabled)
    {
        if (!enabled)
        {
            if (image.material != null)
                MaterialManager.DisposeMaterial(image.material);
            image.material = MaterialManager.GetMaterial(ShaderManager.GRAY_SHADER);
        }
        else
        {
            MaterialManager.DisposeMaterial(image.material);
            image.material = null;
        }
    }

    /// <summary>
    /// Same steps again for a RawImage.
    /// </summary>
    public static void SetEnabled(this RawImage image, bool enabled)
    {
        if (!enabled)
        {
            if (image.material != null)
                MaterialManager.DisposeMaterial(image.material);
            image.material = MaterialManager.GetMaterial(ShaderManager.GRAY_SHADER);
        }
        else
        {
            MaterialManager.DisposeMaterial(image.material);
            image.material = null;
        }
    }

    public static void AddListener(this Button button, UnityEngine.Events.UnityAction action)
    {
        // A null button is ignored without error.
        if (button != null)
            button.onClick.AddListener(action);
    }

    public static void RemoveListener(this Button button, UnityEngine.Events.UnityAction action)
    {
        if (button != null)
        {
            button.onClick.RemoveListener(action);
            // Also removes OnButtonClickPlaySound; UnityEvent ignores removing a listener that was
            // never added.
            button.onClick.RemoveListener(OnButtonClickPlaySound);
        }
    }

    private static void OnButtonClickPlaySound()
    {
    }

    #endregion

    #region image and text fade
    /// <summary>
    /// UI透明渐变
    /// </summary>
    public static Tweener DOFade(this CanvasGroup canvasGroup, float endValue, float duration)
    {
        // The closures read and write the group's alpha on each update, tweening from its value at
        // start to endValue over duration seconds.
        return DOTween.To(() => canvasGroup.alpha, (alpha) => canvasGroup.alpha = alpha, endValue, duration);
    }

    /// <summary>
    /// Text透明渐变
    /// </summary>
    public static Tweener DOFade(this Text text, float endValue, float duration)
    {
        // ToAlpha changes only the alpha channel of the color; red, green and blue stay as they
        // were.
        return DOTween.ToAlpha(() => text.color, color => text.color = color, endValue, duration);
    }

    /// <summary>
    /// Image透明渐变
    /// </summary>
    public static Tweener DOFade(this Image image, float endValue, float duration)
    {
        return DOTween.ToAlpha(() => image.color, color => image.color = color, endValue, duration);
    }
    #endregion
}
