// Lets the suite's tests (tests/Tests.csproj) reach this part's internal helpers.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
