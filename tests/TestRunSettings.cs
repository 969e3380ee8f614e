// WinForms under Mono is not safe to drive from several test threads at once: run the tests one by one.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
