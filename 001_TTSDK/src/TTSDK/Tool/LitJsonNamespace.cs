namespace TTSDK.UNBridgeLib.LitJson { }
