// Lets the suite's tests (tests/Tests.csproj) reach this part's internal classes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
