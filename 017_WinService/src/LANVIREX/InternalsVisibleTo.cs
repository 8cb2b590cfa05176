// Lets the suite's tests (tests/Tests.csproj) reach this program's internal classes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
