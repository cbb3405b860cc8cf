// Stand-in for Unity's scene manager (scenes come from the builders registered in StandIn),
// networking (UnityWebRequest, WWW and WWWForm make real HTTP requests), NavMeshAgent (only its
// name: the game imports its namespace), Unity Ads (Show plays nothing and reports Finished)
// and the Social sign-in (the local player signs in, score reports succeed).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly StandIn.SceneSlot _Slot;
        internal Scene(StandIn.SceneSlot slot) { _Slot = slot; }
        public string name => _Slot?.Name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(StandIn.ActiveSlot);
        public static void LoadScene(string sceneName) => StandIn.RequestLoad(sceneName);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => StandIn.RequestLoad(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => StandIn.RequestLoadAsync(sceneName);
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        internal static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        string _Url;
        WWWForm _Form;
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest { _Url = uri, _Form = formData };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                using var response = s_Http.PostAsync(_Url, new FormUrlEncodedContent(_Form.Fields)).GetAwaiter().GetResult();
                downloadHandler.text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) { isHttpError = true; error = "HTTP/1.1 " + (int)response.StatusCode; }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
            {
                isNetworkError = true;
                error = e.Message;
            }
            var op = new UnityWebRequestAsyncOperation();
            op._Progress = 1f;
            op._IsDone = true;
            return op;
        }

        public void Dispose() { }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    }

    public class WWW : CustomYieldInstruction
    {
        public string text { get; }
        public string error { get; }
        public WWW(string url, WWWForm form)
        {
            var req = Networking.UnityWebRequest.Post(url, form);
            req.SendWebRequest();
            text = req.downloadHandler.text ?? "";
            error = req.error;
        }
        public override bool keepWaiting => false;
    }

    public static class Social
    {
        sealed class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get; private set; }
            public string id => authenticated ? "P" + SystemInfo.deviceUniqueIdentifier.Substring(0, 12) : "";
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        }
        static readonly LocalUser s_User = new LocalUser();
        public static SocialPlatforms.ILocalUser localUser => s_User;
        public static void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(true);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed = 0, Skipped = 1, Finished = 2 }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported => true;
        public static void Initialize(string gameId, bool testMode) { }
        public static void Show(string placementId, ShowOptions showOptions)
        {
            StandIn.Output("[Advertisement.Show] " + placementId + ": Finished");
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
