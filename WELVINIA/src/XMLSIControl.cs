/*
 * Control contract: parameter names plus an Execute taking a shell and a hashtable.
 */
using System.Collections;

namespace WELVINIA
{
	public interface XMLSIControl
	{
		string[] Parameters { get; }

		object Execute(WELVINIAShell shell, Hashtable Parameters);
	}
}
