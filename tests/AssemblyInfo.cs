using Xunit;

// The tests share one database and set static settings (WebsiteConfig.HRIntegrated ...): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
