// Tests share the engine stand-in's statics (EngineHost.DataFolder, PlayerPrefs, singletons): run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
