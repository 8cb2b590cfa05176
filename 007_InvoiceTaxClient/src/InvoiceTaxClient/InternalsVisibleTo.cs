// the tests drive the token fetch through the program's own classes
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
