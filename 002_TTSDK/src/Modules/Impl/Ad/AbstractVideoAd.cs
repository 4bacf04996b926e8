using System;
using System.Threading;
using System.Threading.Tasks;

namespace TTSDK.Modules.Impl.Ad
{
    /// <summary>
    /// 广告基类：Load/Show/Hide/Destroy 异步执行，结果通过 OnLoad/OnError 事件返回
    /// </summary>
    internal abstract class AbstractVideoAd : IVideoAd
    {
        private const string Tag = "AbstractVideoAd";
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private AdState _state;
        private bool _loaded;

        /// <summary>
        /// 广告位 Id
        /// </summary>
        public string Id { get; }

        public AdState State
        {
            get => _state;
            protected set
            {
                if (_state == value)
                {
                    return;
                }

                _state = value;
#if UNITY_EDITOR
                OnStateChange?.Invoke(value);
#endif
            }
        }

#if UNITY_EDITOR
        public event Action<AdState> OnStateChange;
#endif

        public event AdLoadDelegate OnLoad;
        public event AdErrorDelegate OnError;

        /// <summary>
        /// Cancelled by Destroy, so work still running for a destroyed ad stops.
        /// </summary>
        protected CancellationToken Token => _cts.Token;

        protected AbstractVideoAd(string id)
        {
            Id = id;
        }

        protected abstract Task DoLoad(CancellationToken token);

        protected abstract Task DoShow(CancellationToken token);

        protected virtual Task DoHide(CancellationToken token)
        {
            return Task.CompletedTask;
        }

        protected abstract Task DoDestroy();

        public void Load()
        {
            AsyncCallbackContract.Observe(() => LoadAsync(), Tag, nameof(Load));
        }

        public void Show()
        {
            AsyncCallbackContract.Observe(() => RunAsync(DoShow), Tag, nameof(Show));
        }

        public void Hide()
        {
            AsyncCallbackContract.Observe(() => RunAsync(DoHide), Tag, nameof(Hide));
        }

        public void Destroy()
        {
            AsyncCallbackContract.Observe(() => DestroyAsync(), Tag, nameof(Destroy));
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        private Task LoadAsync()
        {
            if (State != AdState.Destroyed)
            {
                ResetLoadState();
                State = AdState.Loading;
            }

            return RunAsync(DoLoad);
        }

        /// <summary>
        /// Host failures keep their ErrorInfo, other exceptions become code -1, and cancellation
        /// (a destroyed ad) goes to HandleCanceledException; the task never faults.
        /// </summary>
        private async Task RunAsync(Func<CancellationToken, Task> action)
        {
            try
            {
                await action(Token);
            }
            catch (CallResultFailException e)
            {
                FireErrorEvent(e.ErrorInfo);
            }
            catch (OperationCanceledException e)
            {
                HandleCanceledException(e);
            }
            catch (Exception e)
            {
                FireErrorEvent(-1, e.Message);
            }
        }

        private async Task DestroyAsync()
        {
            if (State == AdState.Destroyed)
            {
                return;
            }

            _cts.Cancel();
            ResetLoadState();
            State = AdState.Destroyed;
            try
            {
                await DoDestroy();
            }
            catch (Exception e)
            {
                TTSDKLog.Warning(Tag, $"Destroy failed: id={Id}, {e.Message}");
            }
        }

        protected void ResetLoadState()
        {
            _loaded = false;
        }

        protected void FireLoadEvent()
        {
            _loaded = true;
            State = AdState.Loaded;
            OnLoad?.Invoke();
        }

        protected void FireErrorEvent(ErrorInfo errorInfo)
        {
            FireErrorEvent(errorInfo.ErrorCode, errorInfo.ErrMsg);
        }

        protected void FireErrorEvent(int code, string message)
        {
            State = AdState.Error;
            OnError?.Invoke(code, message);
        }

        protected void HandleCanceledException(OperationCanceledException e)
        {
            TTSDKLog.Debug(Tag, $"canceled: id={Id}, state={State}, {e.Message}");
        }
    }
}
