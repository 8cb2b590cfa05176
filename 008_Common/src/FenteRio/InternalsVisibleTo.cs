// the tests drive the registration through the program's own classes
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
