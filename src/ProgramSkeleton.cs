/// <summary>
/// The build's entry point while src/Program.cs, the start, waits to join (see its line in
/// Creatures.csproj). It goes when Program.cs joins.
/// </summary>
static class ProgramSkeleton
{
    static void Main()
    {
    }
}
