using Xunit;

// The test classes make forms and measure text (ExportDialog, ExportImageSetup); libgdiplus and pango are not
// safe across threads, and xunit runs the classes side by side, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
