// Windows Forms under Mono (libgdiplus) is not safe to drive from several test classes at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
