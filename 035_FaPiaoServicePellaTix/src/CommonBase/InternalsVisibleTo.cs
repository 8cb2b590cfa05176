// Lets the suite's tests (tests/Tests.csproj) reach this part's internal helpers.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
// DeviceLogin (004) signs in with the SM2 key through Sm2Clt's ClientHello/ClientAuth.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DeviceLogin")]
