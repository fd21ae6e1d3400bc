using Xunit;

// The card tests share the MIFARE_CARD and PCSC_READERS environment variables and the WinForms tests
// close the message boxes they open: no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
