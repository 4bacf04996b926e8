// The README's example game script (what Unity builds from a project's Assets/*.cs): at play
// start it creates a GameObject whose Start initializes the SDK and logs what it got.
using System.Linq;
using TTSDK;
using UnityEngine;

public class GameScript : MonoBehaviour
{
    [RuntimeInitializeOnLoadMethod]
    private static void CreateGame() => new GameObject("Game").AddComponent<GameScript>();

    private void Start()
    {
        TT.InitSDK((code, env) =>
        {
            Debug.Log("InitSDK callback: code " + code);
            Debug.Log("ContainerEnv: " + JsonUtility.ToJson(env));
            Debug.Log("TTSDKVersion: " + TT.TTSDKVersion);
            var launch = TT.GetLaunchOptionsSync();
            Debug.Log("LaunchOptions: path=" + launch.Path + " scene=" + launch.Scene + " query={" +
                      string.Join(", ", (launch.Query ?? new System.Collections.Generic.Dictionary<string, string>()).Select(kv => kv.Key + "=" + kv.Value)) + "}");
        });
    }
}
