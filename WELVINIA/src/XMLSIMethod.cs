/*
 * Method contract: owning class, returned class, name, parameters, and an Execute taking a shell
 * and a node.
 */
namespace WELVINIA
{
    public interface XMLSIMethod
    {
        XMLSIClass Parent { get; set; }

        XMLSIClass Return { get; }

        string Name { get; }

        string[] Parameters { get; }

        WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node);
    }
}
