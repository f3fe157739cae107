/*
 * Animates a renderer's texture offset, either as a sprite-sheet flipbook or as a continuous
 * horizontal scroll. RefreshParams runs in Awake, and every frame when _RefreshParamsPerFrame is
 * set; it derives the frame count, cell scale and frame interval, choosing grid mode when either
 * count is above 1. OnEnable resets playback, hides the renderer while a delay is pending and sets
 * the offset to -1. Update waits out the delay, then picks a cell from the elapsed time or
 * advances the scroll, writes the offset, and stops for good once ONCE play finishes.
 */
using UnityEngine;

public class UVAnimation : MonoBehaviour
{
    public enum PLAY_MODE
    {
        ONCE,
        LOOP,
    }
    public int _XUnitNum = 1;
    public int _YUnitNum = 1;
    public float _FramePerSecond = 10;
    public float _OffsetPerSecond = 1;
    public string _TexturePropertyName = "_MainTex";
    public PLAY_MODE _PlayMode;
    public float _Delay;
    public bool _RefreshParamsPerFrame;

    private bool m_bGridSwitch;
    private Vector2 m_vec2UVScale;
    private Vector2 m_vec2UVOffset;
    private bool m_bFinish;
    private int m_iFrameCount;
    private float m_fFrameIntervalTime;
    private float m_fDelayTick;
    private float m_fFrameTick;
    private float m_fOffsetMoveStep;
    private Renderer m_kRender;

    void Awake()
    {
        m_kRender = GetComponent<Renderer>();
        RefreshParams();
    }

    void RefreshParams()
    {
        // A 4x2 grid gives 8 frames and a scale of (0.25, 0.5).
        m_iFrameCount = _XUnitNum * _YUnitNum;
        if (_XUnitNum > 1 || _YUnitNum > 1)
        {
            m_bGridSwitch = true;
            // An axis with a count of 1 keeps the material's existing scale.
            m_vec2UVScale = m_kRender.material.GetTextureScale(_TexturePropertyName);
            if (_XUnitNum > 1)
            {
                m_vec2UVScale.x = 1f / _XUnitNum;
            }
            if (_YUnitNum > 1)
            {
                m_vec2UVScale.y = 1f / _YUnitNum;
            }
            if (_FramePerSecond > 0)
            {
                m_fFrameIntervalTime = 1 / _FramePerSecond;
            }
            else
            {
                // A non-positive rate is replaced by 10 and written back to the public field.
                _FramePerSecond = 10f;
                m_fFrameIntervalTime = 1 / _FramePerSecond;
            }
            m_kRender.material.SetTextureScale(_TexturePropertyName, m_vec2UVScale);
        }
        else
        {
            m_bGridSwitch = false;
        }
    }

    void OnEnable()
    {
        m_vec2UVOffset = Vector2.zero;
        m_bFinish = false;
        m_fDelayTick = 0;
        if (_Delay > 0)
        {
            // A frame tick of -1 means waiting, so Update draws nothing until the delay has
            // passed.
            m_fFrameTick = -1f;
            m_kRender.enabled = false;
        }
        else
        {
            m_fFrameTick = 0f;
            m_kRender.enabled = true;
        }
        // In scroll mode, ONCE play runs from -1 to 1, which takes 2 s at an _OffsetPerSecond of
        // 1.
        m_fOffsetMoveStep = -1f;
        m_kRender.material.SetTextureOffset(_TexturePropertyName, new Vector2(-1f, 0));
    }

    void Update()
    {
        if (_RefreshParamsPerFrame) {
            RefreshParams();
        }

        if (m_bFinish) {
            return;
        }

        // Setting m_fDelayTick to -1 once the delay ends makes this block run only once per
        // enable.
        if (_Delay > 0 && m_fDelayTick >= 0)
        {
            m_fDelayTick += Time.deltaTime;
            if (m_fDelayTick >= _Delay)
            {
                m_fFrameTick = 0f;
                m_fDelayTick = -1f;
                m_kRender.enabled = true;
            }
            else
            {
                return;
            }
        }

        if (m_fFrameTick >= 0)
        {
            if (m_bGridSwitch)
            {
                // At 10 frames per second the interval is 0.1, so a tick of 0.35 selects frame 3.
                int frame = (int)(m_fFrameTick / m_fFrameIntervalTime);
                // ONCE play holds the last frame and sets m_bFinish, so later Updates return
                // early. LOOP play wraps around through the modulo.
                if (frame >= m_iFrameCount && _PlayMode == PLAY_MODE.ONCE)
                {
                    m_bFinish = true;
                    frame = m_iFrameCount - 1;
                }
                if (!m_bFinish)
                {
                    frame = frame % m_iFrameCount;
                }
                int tmpSeqX, tmpSeqY;
                // A single column steps through rows only, and a single row steps through columns
                // only.
                if (_XUnitNum == 1)
                {
                    tmpSeqX = 0;
                    tmpSeqY = frame % _YUnitNum;
                }
                else if (_YUnitNum == 1)
                {
                    tmpSeqY = 0;
                    tmpSeqX = frame % _XUnitNum;
                }
                else
                {
                    // Cells are read row-major: frame 5 in a 4x2 grid is column 1, row 1.
                    tmpSeqX = frame % _XUnitNum;
                    tmpSeqY = frame / _XUnitNum;
                }

                m_vec2UVOffset.x = m_vec2UVScale.x * tmpSeqX;
                // Row 0 gets the highest V offset because V grows upward. In a 4x2 grid, row 0
                // maps to 0.5 and row 1 maps to 0.
                m_vec2UVOffset.y = m_vec2UVScale.y * (_YUnitNum - tmpSeqY - 1);
            }
            else
            {
                m_fOffsetMoveStep += _OffsetPerSecond * Time.deltaTime;
                if (_PlayMode == PLAY_MODE.ONCE && m_fOffsetMoveStep >= 1.0f)
                {
                    m_bFinish = true;
                    m_fOffsetMoveStep = 1.0f;
                }
                m_vec2UVOffset.x = m_fOffsetMoveStep;
                m_vec2UVOffset.y = 0;
            }
            m_kRender.material.SetTextureOffset(_TexturePropertyName, m_vec2UVOffset);
            // The tick advances after the offset is written, so the first frame shown after the
            // delay is frame 0.
            m_fFrameTick += Time.deltaTime;
        }
    }
}
