/*
 * Posts recorded voice bytes through HttpRequest as a form upload, and writes received voice bytes
 * to one fixed local file.
 */
using UnityEngine;

// 语言交互管理类
public class VoiceManager : Singleton<VoiceManager>
{
    /// <summary>
    /// 上传语音文件
    /// </summary>
    public void UpLoadVoice(string url, System.Action<string> callback, WWWForm form, byte[] voice)
    {
        // Null data is reported to the callback as an empty string and nothing is sent; past this
        // check the form must be non-null.
        if (voice == null)
        {
            GLogger.Error("语音数据为空");
            if (callback != null)
                callback.Invoke("");
            return;
        }

        form.AddBinaryData("msg", voice, "wavaudio.amr");

        HttpRequest.Instance.RequestByForm(url, callback, form);
    }

    /// <summary>
    /// 下载语音文件
    /// </summary>
    public void DownLoadVoice(string url, System.Action<string> callback)
    {

    }

    public readonly string PLAY_VOICE_DIC = Application.persistentDataPath + "/voice/";//本地语音文件夹
    public readonly string PLAY_VOICE_FILE_NAME = "playvoice.amr";
    public void PlayVoice(byte[] voice, string voice_id)
    {
        // Each call deletes and rewrites the same playvoice.amr, so only the latest clip stays on
        // disk.
        AppTools.DeleteFile(PLAY_VOICE_DIC + PLAY_VOICE_FILE_NAME);
        AppTools.CreateDirectory(PLAY_VOICE_DIC);
        AppTools.CreateFile(PLAY_VOICE_DIC + PLAY_VOICE_FILE_NAME, voice);
    }
}
