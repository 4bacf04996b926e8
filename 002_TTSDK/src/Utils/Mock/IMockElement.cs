/*
 * Contract for a mock element: Init binds it to a container, OnGUI draws it, and OnRemoved reports
 * its removal.
 */
using UnityEngine;

namespace TTSDK.Utils.Mock
{
    interface IMockElement
    {
        bool Visible { get; }

        bool RequiresBackground { get; }

        void Init(IMockElementContainer container);

        void OnRemoved();

        bool Invalid { get; }

        void OnGUI();
    }
}
