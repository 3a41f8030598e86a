/// <summary>
/// Opens a link: web-player builds run window.open in the hosting page through ExternalEval, other
/// platforms call Application.OpenURL.
/// </summary>
public static class OpenURL {
    public static void open (string url) {
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXWebPlayer || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsWebPlayer) {
            UnityEngine.Application.ExternalEval(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("window.open('", url), "')"));
        } else {
            UnityEngine.Application.OpenURL(url);
        }
    }
}
