/*
 * Builds the request for opening another mini program: a target appId, an optional path,
 * string-to-string extra data and an env version string. EnvVersion is set-only: it turns the enum
 * into the text stored in _envVersion, and that text is what gets serialized. The Success, Fail
 * and Complete delegates sit beside the JSON fields but are not written by WriteJson.
 */
using TTSDK.UNBridgeLib.LitJson;
using System.Collections.Generic;
using System;
using TTSDK.UNBridgeLib;

namespace TTSDK {

public class NavigateToMiniProgramSuccessResult : SuccessResult {
}

[JObject]
public class NavigateToMiniProgramParam : IJsonObject {
    /// <summary>
    /// 目标小程序 appId
    /// </summary>
    [JField(Name = "appId"), JFieldCondition.StringNotNullOrEmpty]
    public string AppId;
    /// <summary>
    /// 打开的页面路径，如果为空则打开首页
    /// </summary>
    [JField(Name = "path")]
    public string Path;
    /// <summary>
    /// 需要传递给目标小程序的数据
    /// </summary>
    [JField(Name = "extraData")]
    public Dictionary<string,string> ExtraData;
    /// <summary>
    /// 要打开的小程序版本。有效值： current 、 latest
    /// </summary>
    [JField(Name = "envVersion")]
    private string _envVersion = "current";
    /// <summary>
    /// Maps Current to "current" and Latest to "latest". Any other enum value, such as a value cast
    /// from an int, falls back to "current", the same as the field's initial value.
    /// </summary>
    public EnvVersionEnum EnvVersion {
        set {
            switch (value)
            {
                case EnvVersionEnum.Current:
                    _envVersion = "current";
                    break;
                case EnvVersionEnum.Latest:
                    _envVersion = "latest";
                    break;
                default:
                    _envVersion = "current";
                    break;
            }
        }
    }
    /// <summary>
    /// 跳转成功的回调
    /// </summary>
    public NavigateToMiniProgramSuccessCallback Success;
    /// <summary>
    /// 跳转失败的回调
    /// </summary>
    public Action<ErrorInfo> Fail;
    /// <summary>
    /// 跳转结束的回调（调用成功、失败都会执行）
    /// </summary>
    public Action Complete;

    /// <summary>
    /// Validates before writing anything. A null or empty AppId throws InvalidJFieldException, so
    /// no partial JSON is produced.
    /// </summary>
    public virtual void WriteJson(IJsonWriter writer) {
        if(string.IsNullOrEmpty(this.AppId)) {
            throw new InvalidJFieldException(this, "AppId", "field 'AppId' cant be null or empty.");
        }
        writer.Write("appId", this.AppId);
        writer.Write("path", this.Path);
        writer.Write("extraData", this.ExtraData);
        writer.Write("envVersion", this._envVersion);
    }

    public virtual void ReadJson(IJsonReader reader) {
        reader.Read("appId", ref this.AppId);
        reader.Read("path", ref this.Path);
        reader.Read("extraData", ref this.ExtraData);
        // Reads the raw string straight into _envVersion, so values other than "current" or
        // "latest" can land here. The setter could never produce them.
        reader.Read("envVersion", ref _envVersion);
    }
}
}
