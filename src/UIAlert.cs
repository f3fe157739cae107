/*
 * Drives one shared alert window through the static instance set in Awake. Alert fills in the
 * texts, the buttons, an optional toggle and a close handler, then shows the window on top of its
 * siblings. Any of the three buttons routes to OnAlertClose. That method hides the window, strips
 * the toggle's listeners and calls the handler once with the button flag, the caller's args and
 * the toggle state. Close hides the window without calling the handler.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/**
 * A customized alert window.
 */
public class UIAlert : MonoBehaviour 
{
    /// <summary>
    /// flag is one of OK, CANCEL or CLOSE, and isTogOn is the toggle state at the moment of
    /// closing.
    /// </summary>
    public delegate void CloseHandler(int flag, object args,bool isTogOn);

    /// <summary>
    /// The flags are separate bits, so they combine with |. For example, OK | CANCEL is 3 and OK |
    /// CLOSE is 5.
    /// </summary>
    public static int OK = 1;
    public static int CANCEL = 2;
    public static int CLOSE = 4;
    public RectTransform okButton;
    public RectTransform cancelButton;
    protected Text mOkButtonText;
    protected Text mCancelButtonText;
    public Text titleText;
    public Text contentText;
    public Image modelImage;
    public RectTransform closeButton;
    public RectTransform noRemindToggle;
    public Text togLabel;

    protected bool mModel;
    protected string mOKLabel;
    protected string mCancelLabel;
    protected int mButtons = OK | CANCEL;
    
    protected CloseHandler mCloseHandler = null;
    protected object mArgs;
    
    /// <summary>
    /// Set by the latest Awake, so Alert and Close work only after the window has woken once.
    /// </summary>
    public static UIAlert instance;

    private void Awake()
    {
        instance = this;
        var proxy = GetComponent<PropsProxy>();
        okButton = proxy.Get<RectTransform>("OKButton");
        cancelButton = proxy.Get<RectTransform>("CancelButton");
        closeButton = proxy.Get<RectTransform>("Btn_Close");
        titleText = proxy.Get<Text>("Title");
        contentText = proxy.Get<Text>("Content");
        modelImage = proxy.Get<Image>("AlertPanel");
        noRemindToggle = proxy.Get<RectTransform>("Tog_NoRemindToggle");
        togLabel = proxy.Get<Text>("Txt_TogLabel");
        okButton.GetComponent<Button>().AddListener(OnButtonOKClick);
        cancelButton.GetComponent<Button>().AddListener(OnButtonCancelClick);
        closeButton.GetComponent<Button>().AddListener(OnButtonCloseClick);
        mOkButtonText = okButton.GetComponentInChildren<Text>();
        mCancelButtonText = cancelButton.GetComponentInChildren<Text>();
        // The window hides itself once it is wired up, and stays hidden until Alert is called.
        GameUtility.SetActiveSelf(gameObject, false);
    }

    public void OnDestroy()
    {
        instance = null;
        mCloseHandler = null;
        noRemindToggle.GetComponent<Toggle>().onValueChanged = null;
    }

    /// <summary>
    /// Each call adds another listener. All of them are removed when the alert closes, so this
    /// belongs with each Alert that shows the toggle.
    /// </summary>
    public void SetToggle(bool selected, UnityAction<bool> onToggleChange)
    {
        var toggle = noRemindToggle.GetComponent<Toggle>();
        if (toggle != null)
        {
            toggle.isOn = selected;
            toggle.onValueChanged.AddListener(onToggleChange);
        }
    }

    protected void OnButtonCancelClick()
    {
        OnAlertClose(CANCEL);
    }

    protected void OnButtonOKClick()
    {
        OnAlertClose(OK);
    }

    protected void OnButtonCloseClick()
    {
        OnAlertClose(CLOSE);
    }

    protected void Reset()
    {
    }

    /// <summary>
    /// InnerAlert overwrites both texts with its own label arguments, so this has effect only after
    /// Alert.
    /// </summary>
    public void SetLabels(string oklabel, string cancellabel)
    {
        mOKLabel = oklabel;
        mCancelLabel = cancellabel;
        mOkButtonText.text = mOKLabel;
        mCancelButtonText.text = mCancelLabel;
    }

    protected void InnerAlert(string msg, string title, int buttons, CloseHandler closeHandler, string okLabel = "确定",
        string cancelLabel = "取消", object args = null,bool model = true, string togText = "")
    {
        GameUtility.SetActiveSelf(gameObject, true);
        mOkButtonText.text = okLabel;
        mCancelButtonText.text = cancelLabel;
        titleText.text = title;
        contentText.text = msg;
        mCloseHandler = closeHandler;
        mArgs = args;

        mButtons = buttons;
        mModel = model;
        // The model flag switches the AlertPanel image on or off.
        modelImage.enabled = model;

        // Only the exact empty string hides the toggle, and it is the default.
        if (togText == "")
        {
            GameUtility.SetActiveSelf(noRemindToggle.gameObject, false);
        }
        else
        {
            GameUtility.SetActiveSelf(noRemindToggle.gameObject, true);
            togLabel.text = togText;
        }
        
        // Both buttons are placed 120 units either side of centre, with OK on the right. A lone
        // button is centred. If neither bit is set, both buttons keep the state they had from the
        // previous alert.
        if ((mButtons & OK) == OK && (mButtons & CANCEL) == CANCEL)
        {
            GameUtility.SetActiveSelf(okButton.gameObject, true);
            GameUtility.SetActiveSelf(cancelButton.gameObject, true);
            okButton.anchoredPosition = new Vector2(120f, okButton.anchoredPosition.y);
            cancelButton.anchoredPosition = new Vector2(-120f, cancelButton.anchoredPosition.y);
        }
        else if ((mButtons & OK) == OK)
        {
            GameUtility.SetActiveSelf(okButton.gameObject, true);
            GameUtility.SetActiveSelf(cancelButton.gameObject, false);
            okButton.anchoredPosition = new Vector2(0f, okButton.anchoredPosition.y);
        }
        else if ((mButtons & CANCEL) == CANCEL)
        {
            GameUtility.SetActiveSelf(okButton.gameObject, false);
            GameUtility.SetActiveSelf(cancelButton.gameObject, true);
            cancelButton.anchoredPosition = new Vector2(0f, cancelButton.anchoredPosition.y);           
        }

        if ((mButtons & CLOSE) == CLOSE)
        {
            GameUtility.SetActiveSelf(closeButton.gameObject, true);
        }else
        {
            GameUtility.SetActiveSelf(closeButton.gameObject, false);
        }
        // Moving last among its siblings draws the window above them.
        instance.transform.SetAsLastSibling();
    }

    protected void OnAlertClose(int buttonFlag)
    {
        GameUtility.SetActiveSelf(gameObject, false);
        var toggle = noRemindToggle.GetComponent<Toggle>();
        toggle.onValueChanged.RemoveAllListeners();
        if (mCloseHandler != null)
        {
            // The field is cleared before the call, so a handler that opens a new alert keeps that
            // alert's handler and does not fire twice.
            CloseHandler localHandler = mCloseHandler;
            mCloseHandler = null;
            localHandler(buttonFlag, mArgs,toggle.isOn);
            
        }
    }

    public static void Alert(string msg, string title, int buttons, CloseHandler closeHandler, string okLabel = "确定",
        string cancelLabel = "取消", object args = null, bool model = true, string togText = "")
    {
        instance.InnerAlert(msg, title, buttons, closeHandler, okLabel, cancelLabel, args, model, togText);
    }

    public static void Close()
    {
        // Neither calls nor clears the stored handler. The next Alert replaces it.
        GameUtility.SetActiveSelf(instance.gameObject, false);
        instance.noRemindToggle.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
    }
}
