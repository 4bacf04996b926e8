/*
 * Holds a fixed list of text-rewrite rules for generated JavaScript, each a regular-expression
 * pattern in oldStrRegex with its replacement in newStr. Most rules find an import-table entry
 * written as "name": function and point it at an object under UnityNamespace, some always and some
 * only when that adapter defines the function. Others alias runtime objects such as FS, GL and
 * SYSCALLS onto Module, keep preset wasm table sizes, and add fallbacks or bookkeeping to random,
 * frame-timing and WebGL code. The rest export UTF-8 string helpers on Module. Three private
 * builders produce the repeated shapes, and the public static rules array is built once from
 * inline rules and builder calls in a fixed order.
 */
using System;

namespace StarkWebGL
{
    /// <summary>
    /// 替换规则
    /// </summary>
    public class ReplaceRules
    {
        private const string UnityNamespace_UnityMobileKeyboardAdapter = "UnityNamespace.UnityMobileKeyboardAdapter";
        private const string UnityNamespace_UnitySystemAdapter = "UnityNamespace.UnitySystemAdapter";
        private const string UnityNamespace_UnityWebAdapter = "UnityNamespace.UnityWebAdapter";

        /// <summary>
        /// Builds a rule that routes an import-table entry to the adapter's function when the
        /// adapter and that function both exist, and otherwise keeps the original. For example,
        /// "_JS_Sound_GetData" with "UnityNamespace.UnitySoundAdapter" turns "_JS_Sound_GetData":
        /// _JS_Sound_GetData into "_JS_Sound_GetData": !UnityNamespace.UnitySoundAdapter || typeof
        /// UnityNamespace.UnitySoundAdapter._JS_Sound_GetData === "undefined" ? _JS_Sound_GetData :
        /// UnityNamespace.UnitySoundAdapter._JS_Sound_GetData.
        /// </summary>
        private static Rule CreateRuleFunctionWithFallback(string funcName, string adapterNamespace = "")
        {
            // Stays empty when no namespace is given, so the condition is then only the typeof
            // test and the adapter expression is the bare function name.
            string firstIfAdapter = "";
            if (!string.IsNullOrEmpty(adapterNamespace))
            {
                // The negated adapter test comes first because JavaScript || short-circuits: when
                // the adapter object is missing the condition is already true, and the typeof on
                // its member, which would throw on reading a property of undefined, is never
                // evaluated.
                firstIfAdapter = "!" + adapterNamespace + " || ";
                // The dot is appended only here, so an empty namespace never yields a leading dot.
                adapterNamespace += ".";
            }
            string adapterFunc = adapterNamespace + funcName;
            Rule rule = new Rule();
            // Matches a quote and colon, any whitespace, then group 1 (an optional run of letters,
            // digits, underscores or dots plus one optional extra character), ending at funcName.
            // For ": Module._JS_X" group 1 is "Module."; for ": _JS_X" it is empty. funcName goes
            // in unescaped, so it must hold no regex metacharacters, which is true of the plain
            // identifiers passed here.
            rule.oldStrRegex = "\":[\\s]*([a-zA-Z0-9_.]*.?)" + funcName;
            // In a .NET replacement $+ is the last captured group, here group 1, so the fallback
            // branch keeps the original qualifier and only the chosen target changes. Because ||
            // binds tighter than ?:, the whole guard picks the branch: a missing adapter or
            // missing function gives the original, otherwise the adapter's function.
            rule.newStr = "\": " + firstIfAdapter + " typeof " + adapterFunc + " === \"undefined\" ? $+" + funcName + " : " + adapterFunc;
            return rule;
        }

        /// <summary>
        /// Builds a rule that publishes a runtime function on Module by appending an assignment
        /// right after the ccall export statement.
        /// </summary>
        private static Rule CreateRuleExportRuntimeFunction(string funcName)
        {
            Rule rule = new Rule();
            // The class ["|'] accepts a double quote, a single quote or a literal |, so both
            // Module["ccall"]=ccall; and Module['ccall'] = ccall; match, with any whitespace
            // around the equals sign.
            rule.oldStrRegex = "Module\\[[\"|']ccall[\"|']\\][\\s]*=[\\s]*ccall;";
            // The replacement writes the ccall assignment back in a fixed form, so the anchor
            // stays in the text and the other export rules can still match it. With UTF8ToString
            // the statement becomes Module['ccall']=ccall;Module['UTF8ToString']=UTF8ToString;.
            rule.newStr = "Module['ccall']=ccall;Module['" + funcName + "']=" + funcName + ";";
            return rule;
        }

        /// <summary>
        /// Builds a rule that deletes the unexportedRuntimeFunction call for funcName; it is listed
        /// right after the export rule for the same name.
        /// </summary>
        private static Rule CreateRuleRemoveFunctionUnexportedLimit(string funcName, bool isFsSybol = false)
        {
            Rule rule = new Rule();
            // bool.ToString() yields "True" or "False", hence ToLower, so the pattern matches the
            // JavaScript literal. For "stringToUTF8" with false it matches
            // unexportedRuntimeFunction('stringToUTF8', false); with exactly one space after the
            // comma.
            rule.oldStrRegex = "unexportedRuntimeFunction\\('" + funcName + "', " + isFsSybol.ToString().ToLower() + "\\);";
            // An empty replacement removes the whole statement, semicolon included.
            rule.newStr = "";
            return rule;
        }

        /// <summary>
        /// Entries are grouped by subsystem. Sound entries redirect unconditionally to
        /// UnitySoundAdapter, while the last three sound, the file-system syscall and the keyboard
        /// entries use the guarded builder. The var X= rules chain an extra assignment, so var
        /// FS=Module.StarkFS= leaves FS and Module.StarkFS pointing at one object. The wasm table
        /// rules turn Module["wasmTableSize"]=n into
        /// Module["wasmTableSize"]=Module["wasmTableSize"]||n, so a preset nonzero value wins. The
        /// web-request pattern ends group 1 with a greedy [\s\S]*, so the asset-bundle branch goes
        /// before the last if(body.length!=0) after HandleSuccess.
        /// </summary>
        public static Rule[] rules = new Rule[]
        {
            // video
            new Rule()
            {
                // The pattern is a quote, zero or more colons, any one character, then the name.
                // In ":_JS_Video_CanPlayFormat" the dot takes the colon and :* takes none; in ":
                // _JS_Video_CanPlayFormat" the dot takes the space. The replacement drops that
                // character and only tests that UnityVideoAdapter is truthy, not that it defines
                // the function. These patterns are not anchored at the end, so the _JS_Sound_Load
                // and _JS_Sound_SetLoop rules also match the front of the _Load_PCM and
                // _SetLoopPoints values, and the untouched suffix still yields the adapter form.
                oldStrRegex = "\":*._JS_Video_CanPlayFormat",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_CanPlayFormat : _JS_Video_CanPlayFormat",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_Create",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_Create : _JS_Video_Create",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_Destroy",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_Destroy : _JS_Video_Destroy",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_Duration",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_Duration : _JS_Video_Duration",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_EnableAudioTrack",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_EnableAudioTrack : _JS_Video_EnableAudioTrack",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_GetAudioLanguageCode",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_GetAudioLanguageCode : _JS_Video_GetAudioLanguageCode",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_GetNumAudioTracks",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_GetNumAudioTracks : _JS_Video_GetNumAudioTracks",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_GetPlaybackRate",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_GetPlaybackRate : _JS_Video_GetPlaybackRate",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_Height",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_Height : _JS_Video_Height",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_IsPlaying",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_IsPlaying : _JS_Video_IsPlaying",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_IsReady",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_IsReady : _JS_Video_IsReady",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_IsSeeking",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_IsSeeking : _JS_Video_IsSeeking",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_Pause",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_Pause : _JS_Video_Pause",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_Play",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_Play : _JS_Video_Play",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_Seek",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_Seek : _JS_Video_Seek",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_SetEndedHandler",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_SetEndedHandler : _JS_Video_SetEndedHandler",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_SetErrorHandler",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_SetErrorHandler : _JS_Video_SetErrorHandler",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_SetLoop",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_SetLoop : _JS_Video_SetLoop",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_SetMute",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_SetMute : _JS_Video_SetMute",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_SetPlaybackRate",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_SetPlaybackRate : _JS_Video_SetPlaybackRate",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_SetReadyHandler",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_SetReadyHandler : _JS_Video_SetReadyHandler",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_SetSeekedHandler",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_SetSeekedHandler : _JS_Video_SetSeekedHandler",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_SetVolume",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_SetVolume : _JS_Video_SetVolume",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_Time",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_Time : _JS_Video_Time",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_UpdateToTexture",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_UpdateToTexture : _JS_Video_UpdateToTexture",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_Width",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_Width : _JS_Video_Width",
            },
            new Rule()
            {
                oldStrRegex = "\":*._JS_Video_SetSeekedOnceHandler",
                newStr = "\":UnityNamespace.UnityVideoAdapter ? UnityNamespace.UnityVideoAdapter._JS_Video_SetSeekedOnceHandler : _JS_Video_SetSeekedOnceHandler",
            },
            // sound
            new Rule() { oldStrRegex = "\":*._JS_Sound_Init", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_Init", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_Load", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_Load", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_Load_PCM", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_Load_PCM", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_Create_Channel", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_Create_Channel", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_Play", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_Play", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_SetPaused", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_SetPaused", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_ReleaseInstance", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_ReleaseInstance", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_SetLoop", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_SetLoop", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_SetLoopPoints", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_SetLoopPoints", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_Set3D", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_Set3D", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_Stop", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_Stop", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_SetVolume", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_SetVolume", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_SetPitch", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_SetPitch", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_SetPosition", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_SetPosition", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_GetLoadState", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_GetLoadState", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_ResumeIfNeeded", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_ResumeIfNeeded", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_GetLength", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_GetLength", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_SetListenerOrientation", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_SetListenerOrientation", },
            new Rule() { oldStrRegex = "\":*._JS_Sound_SetListenerPosition", newStr = "\":UnityNamespace.UnitySoundAdapter._JS_Sound_SetListenerPosition", },
            CreateRuleFunctionWithFallback("_JS_Sound_GetMetaData", "UnityNamespace.UnitySoundAdapter"),
            CreateRuleFunctionWithFallback("_JS_Sound_GetData", "UnityNamespace.UnitySoundAdapter"),
            CreateRuleFunctionWithFallback("_JS_Sound_IsStopped", "UnityNamespace.UnitySoundAdapter"),
            // system
            new Rule() { oldStrRegex = "\":*._JS_SystemInfo_GetDocumentURL", newStr = "\":UnityNamespace.UnitySystemInfo._JS_SystemInfo_GetDocumentURL", },
            new Rule() { oldStrRegex = "var IDBFS(\\s)*=", newStr = "var IDBFS=Module.StarkIDBFS=", },
            new Rule() { oldStrRegex = "var MEMFS(\\s)*=", newStr = "var MEMFS=Module.StarkMEMFS=", },
            new Rule() { oldStrRegex = "var FS(\\s)*=", newStr = "var FS=Module.StarkFS=", },
            CreateRuleFunctionWithFallback("___sys_open", "UnityNamespace.UnitySystemAdapter"),
            CreateRuleFunctionWithFallback("___sys_stat64", "UnityNamespace.UnitySystemAdapter"),
            CreateRuleFunctionWithFallback("___sys_fstat64", "UnityNamespace.UnitySystemAdapter"),
            CreateRuleFunctionWithFallback("___sys_access", "UnityNamespace.UnitySystemAdapter"),
            CreateRuleFunctionWithFallback("___syscall_openat", "UnityNamespace.UnitySystemAdapter"),
            CreateRuleFunctionWithFallback("___syscall_stat64", "UnityNamespace.UnitySystemAdapter"),
            CreateRuleFunctionWithFallback("___syscall_fstat64", "UnityNamespace.UnitySystemAdapter"),
            CreateRuleFunctionWithFallback("___syscall_faccessat", "UnityNamespace.UnitySystemAdapter"),
            new Rule() { oldStrRegex = "var SYSCALLS(\\s)*=", newStr = "var SYSCALLS=Module.StarkSYSCALLS=", },
            new Rule() { oldStrRegex = "var wr(\\s)*=", newStr = "var wr=Module.StarkWR=", },
            new Rule() { oldStrRegex = "(function[\\s]+_JS_WebRequest_Send[\\s]*\\([a-zA-Z0-9_,\\s]*\\)[\\s]*{[\\s\\S]*function[\\s]+HandleSuccess[\\s]*\\([a-zA-Z0-9_,\\s]*\\)[\\s]*{[\\s\\S]*)(if[\\s]*\\(body.length[\\s]*!=[\\s]*0\\)[\\s\\S]*)", newStr = "$1if(typeof window.StarkSDK.abfs !== \"undefined\"&&typeof window.StarkSDK.HandleAssetBundleResponse!==\"undefined\"&&window.StarkSDK.abfs.isRegisteredAssetBundlePath(response.url)){window.StarkSDK.HandleAssetBundleResponse(response,body,arg,onresponse,kWebRequestOK);}else $2", },
            // GL
            new Rule() { oldStrRegex = "var GL(\\s)*=", newStr = "var GL=Module.StarkGL=", },
            // WASM
            new Rule() { oldStrRegex = "Module\\[\"wasmTableSize\"\\]=", newStr = "Module[\"wasmTableSize\"]=Module[\"wasmTableSize\"]||", },
            new Rule() { oldStrRegex = "Module\\[\"wasmMaxTableSize\"\\]=", newStr = "Module[\"wasmMaxTableSize\"]=Module[\"wasmMaxTableSize\"]||", },
            // impovement 
            new Rule()
            {
                oldStrRegex = "function getRandomDevice\\(\\){",
                newStr = "function getRandomDevice() {if (!(typeof crypto === \"object\" && typeof crypto[\"getRandomValues\"] === \"function\")) {return function() { return Math.floor(Math.random() * 256); }}",
            },
            new Rule()
            {
                oldStrRegex = "emscriptenWebGLGetHeapForType\\(type\\), *pixels *>> *emscriptenWebGLGetShiftForType\\(type\\)",
                newStr = "emscriptenWebGLGetTexPixelData(type, format, width, height, pixels, 0)"
            },
            new Rule()
            {
                oldStrRegex = "heap, *pixels *>> *heapAccessShiftForWebGLHeap\\(heap\\)",
                newStr = "emscriptenWebGLGetTexPixelData(type, format, width, height, pixels, 0)"
            },
            new Rule()
            {
                oldStrRegex = "GLctx.clientWaitSync",
                newStr = "1 ? 0x911A : GLctx.clientWaitSync",
            },
            new Rule()
            {
                oldStrRegex = "Browser.mainLoop.scheduler\\s*=\\s*function Browser_mainLoop_scheduler_rAF\\(\\)\\s*{",
                newStr = "if(window.StarkSDK && typeof(window.StarkSDK.SetPreferredFramesPerSecond) === \"function\"){let starkFPS = 59; if (value != 1) { starkFPS = 60 / value } Browser.mainLoop.timingValue = 1; window.StarkSDK.SetPreferredFramesPerSecond(starkFPS);} Browser.mainLoop.scheduler = function Browser_mainLoop_scheduler_rAF() {",
            },
            new Rule()
            {
                oldStrRegex = "if\\s*\\(!Browser.mainLoop.func\\)\\s*{",
                newStr = "if (mode == 0) { if (value == 16) { mode = 1; value = 1 }; if (value == 33) { mode = 1; value = 2};if (value == 66) { mode = 1; value = 4 };} else if (mode == 2) {mode = 1; value = 1;}if (!Browser.mainLoop.func) {",
            },
            new Rule()
            {
                oldStrRegex = "GLctx.bindBuffer\\(target,GL.buffers\\[buffer\\]\\)",
                newStr = "if(target==36663){GLctx.currentCopyWriteBufferBinding=buffer};if(target==35982){GLctx.currentTransformFeedbackBufferBinding=buffer};if(target==36662){GLctx.currentCopyReadBufferBinding=buffer};if(target==35345){GLctx.currentUniformBufferBinding=buffer};GLctx.bindBuffer(target,GL.buffers[buffer])",
            },
            new Rule()
            {
                oldStrRegex = "case 36663:target=36663;",
                newStr = "case 36663:target=36663;if(GLctx.currentCopyWriteBufferBinding){return GLctx.currentCopyWriteBufferBinding}",
            },
            new Rule()
            {
                oldStrRegex = "case 35982:target=35983;",
                newStr = "case 35982:target=35983;if(GLctx.currentTransformFeedbackBufferBinding){return GLctx.currentTransformFeedbackBufferBinding}",
            },
            new Rule()
            {
                oldStrRegex = "case 36662:target=36662;",
                newStr = "case 36662:target=36662;if(GLctx.currentCopyReadBufferBinding){return GLctx.currentCopyReadBufferBinding}",
            },
            new Rule()
            {
                oldStrRegex = "case 35345:target=35368;",
                newStr = "case 35345:target=35368;if(GLctx.currentUniformBufferBinding){return GLctx.currentUniformBufferBinding}",
            },
            // editbox bug fix && input box mirror for 4.x version
            CreateRuleFunctionWithFallback("_JS_MobileKeybard_GetIgnoreBlurEvent", "UnityNamespace.UnityMobileKeyboardAdapter"),
            CreateRuleFunctionWithFallback("_JS_MobileKeyboard_GetKeyboardStatus", "UnityNamespace.UnityMobileKeyboardAdapter"),
            CreateRuleFunctionWithFallback("_JS_MobileKeyboard_SetCharacterLimit", "UnityNamespace.UnityMobileKeyboardAdapter"),
            CreateRuleFunctionWithFallback("_JS_MobileKeyboard_Hide", "UnityNamespace.UnityMobileKeyboardAdapter"),
            CreateRuleFunctionWithFallback("_JS_MobileKeyboard_Show", "UnityNamespace.UnityMobileKeyboardAdapter"),
            CreateRuleFunctionWithFallback("_JS_MobileKeyboard_GetTextSelection", "UnityNamespace.UnityMobileKeyboardAdapter"),
            CreateRuleFunctionWithFallback("_JS_MobileKeyboard_GetText", "UnityNamespace.UnityMobileKeyboardAdapter"),
            CreateRuleFunctionWithFallback("_JS_MobileKeyboard_SetTextSelection", "UnityNamespace.UnityMobileKeyboardAdapter"),
            CreateRuleFunctionWithFallback("_JS_MobileKeyboard_SetText", "UnityNamespace.UnityMobileKeyboardAdapter"),
            // switch runtime exported function
            CreateRuleExportRuntimeFunction("UTF8ToString"),
            CreateRuleRemoveFunctionUnexportedLimit("UTF8ToString", false),
            CreateRuleExportRuntimeFunction("stringToUTF8"),
            CreateRuleRemoveFunctionUnexportedLimit("stringToUTF8", false),
            CreateRuleExportRuntimeFunction("lengthBytesUTF8"),
            CreateRuleRemoveFunctionUnexportedLimit("lengthBytesUTF8", false),
        };
    }
}
