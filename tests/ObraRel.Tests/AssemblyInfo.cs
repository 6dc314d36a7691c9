using Xunit;

// The program keeps state in statics (the MES cache folder, the abort flag) and runs Windows Forms,
// so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
