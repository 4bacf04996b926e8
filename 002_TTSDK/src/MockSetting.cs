/*
 * Keeps the set of mocked platform modules as bit flags in one static field and lets developers
 * turn them on or off, while HasFlag answers whether a module is mocked. Turning a module on can
 * have side effects, so enabling goes through SwithMockModule, while clearing everything just
 * resets the flags.
 */
namespace TTSDK
{
    public static class MockSetting
    {
        private static MockModule s_MockModule;

        internal static MockModule GetMockModule()
        {
            return s_MockModule;
        }

        public static void OpenAllMockModule()
        {
            // Goes through SwithMockModule so per-module setup runs. Host gets no extraData here,
            // so the container environment is left unchanged.
            SwithMockModule(MockModule.FollowObbevan, true);
            SwithMockModule(MockModule.Shortcut, true);
            SwithMockModule(MockModule.Ad, true);
            SwithMockModule(MockModule.Favorite, true);
            SwithMockModule(MockModule.GameRecorder, true);
            SwithMockModule(MockModule.Share, true);
            SwithMockModule(MockModule.Account, true);
            SwithMockModule(MockModule.Host, true);
            SwithMockModule(MockModule.CapsuleBtn, true);
            SwithMockModule(MockModule.Pay, true);
        }

        public static void CloseAllMockModule()
        {
            // All flags are reset at once; the setup done when Host or CapsuleBtn were enabled is
            // not undone.
            s_MockModule = MockModule.None;
        }

        public static void SwithMockModule(MockModule module, bool enable, object extraData = null)
        {
            if (module == MockModule.None)
            {
                // None is rejected with an error log instead of being switched.
                TTSDKLog.Error("MockSetting", $"MockModule.None dont be used to switch {enable}");
                return;
            }

            if (enable)
            {
                s_MockModule |= module;
                switch (module)
                {
                    case MockModule.Host:
                        if (extraData != null)
                        {
                            if (extraData is ContainerEnv env)
                            {
                                TTSDKInner.s_ContainerEnv = env;
                            }
                        }

                        break;
                    case MockModule.CapsuleBtn:
                        TTSingletonBehaviour<MockUIUtil>.Instance.Init();
                        break;
                }
            }
            else
            {
                // Disabling only removes the bit: turning Host off leaves
                // TTSDKInner.s_ContainerEnv at whatever the last enable set.
                s_MockModule &= ~module;
            }
        }

        public static bool HasFlag(MockModule module)
        {
            // Enum.HasFlag is used, so a combined value is true only when all of its flags are
            // set.
            return s_MockModule.HasFlag(module);
        }
    }
}
