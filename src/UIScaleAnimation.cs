/*
 * Pulses a transform's scale between ScaleMax and ScaleMin with DOTween while the object is
 * enabled. Enabling kills old tweens and starts the loop, optionally after a quick grow from
 * ScaleFirst; disabling kills them and restores ScaleMax. Values passed to SetTweenPara take
 * effect on the next enable, because the tweens read the fields when they are built.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// UI动画：物体不停的放大缩小
/// </summary>
public class UIScaleAnimation : MonoBehaviour
{
    #region filed
    public float ScaleMin = 0.75f;	//最小值
    public float ScaleMax = 1f;	//最大值
    float ScaleFirst = 0.6f;
    public float Duration = 0.9f;	//运动周期（缩小和放大同样时间）
    public float Interal = 0f;//出现时等待时间

    public Ease CurveToMin = Ease.InOutSine;  //前往最小值动画类型
    public Ease CurveToMax = Ease.InOutSine;	//前往最大值动画类型

    private Transform _transform;

    Tween _tweener = null;//循环放大缩小动画
    Sequence mySeq; //控制动画循环

    bool firstAni = false;
    #endregion


    #region method
    // Use this for initialization
    void Awake()
    {
        _transform = GetComponent<Transform>();
        //由于是循环动画，必须把Transform初始化到动画最大状态，防止镜像
        _transform.localScale = new Vector3(ScaleMax, ScaleMax, ScaleMax);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        RemoveTween();

        // (推送充值）第一次需要一个动画
        if (firstAni)
        {
            // Entry pop when first_ani was set: snap to 0.6 scale, ease out to ScaleMax over half
            // a second, then hand over to the endless loop.
            _transform.localScale = new Vector3(ScaleFirst, ScaleFirst, ScaleFirst);
            _tweener = _transform.DOScale(ScaleMax, 0.5f)
                .SetEase(Ease.OutQuint)
                .OnComplete(StartLoop);

            return;
        }

        StartLoop();
    }

    void OnDisable()
    {
        RemoveTween();

        // 恢复变换
        _transform.localScale = new Vector3(ScaleMax, ScaleMax, ScaleMax);
    }

    void Destroy()
    {
        RemoveTween();
    }


    void StartLoop()
    {
        mySeq = DOTween.Sequence();
        // The interval is part of the looped sequence, so it is waited again each cycle; with the
        // defaults one cycle is 0 + 0.9 + 0.9 = 1.8 seconds.
        mySeq.PrependInterval(Interal);
        mySeq.Append(_transform.DOScale(ScaleMin, Duration).SetEase(CurveToMin));
        mySeq.Append(_transform.DOScale(ScaleMax, Duration).SetEase(CurveToMax));
        mySeq.SetLoops(-1);
    }

    /// <summary>
    /// 删除所有动画
    /// </summary>
    void RemoveTween()
    {
        // Checks IsActive before Kill and nulls each field, so calling this repeatedly or before
        // any tween exists does nothing.
        if (mySeq != null)
        {
            if (mySeq.IsActive())
                mySeq.Kill();
            mySeq = null;
        }
       
        if (_tweener != null)
        {
            if (_tweener.IsActive())
                _tweener.Kill();
            _tweener = null;
        }
     

    }


    /// <summary>
    /// 设置组件参数
    /// </summary>
    /// <param name="curve_min">到达最小值的差值方式</param>
    /// <param name="curve_max">到达最大值的差值方式</param>
    public void SetTweenPara(float scale_min = 0.75f, float scale_max = 1f, float duration = 0.9f,
        float interval = 0f, Ease curve_min = Ease.InOutSine, Ease curve_max = Ease.InOutSine, bool first_ani = false)
    {
        ScaleMin = scale_min;
        ScaleMax = scale_max;
        Duration = duration;
        Interal = interval;
        CurveToMin = curve_min;
        CurveToMax = curve_max;
        firstAni = first_ani;
    }


    #endregion
}
