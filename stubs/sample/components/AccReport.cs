// A sample program of the sample system ACC; setup.sh builds it twice: the host's copy and, with
// OLD defined, the older copy installed on the client.
using System.Reflection;

#if OLD
[assembly: AssemblyFileVersion("2.0.0.0")]
#else
[assembly: AssemblyFileVersion("2.1.0.0")]
#endif

public class AccReport
{
	public static void Main()
	{
	}
}
