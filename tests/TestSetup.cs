// The tests share SwarmKit's static state and the stand-ins' scene, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
