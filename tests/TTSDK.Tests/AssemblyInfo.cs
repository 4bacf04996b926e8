// The Unity stand-in and the TT runtime keep static state (scene, play mode, SDK instance):
// the tests of this assembly run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
