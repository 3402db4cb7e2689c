/*
 * Lists node kinds, among them controls, views, scripts, variables, values, methods, jumps and
 * comparisons.
 */
namespace WELVINIA
{
    public enum WELVINIANodeType
    {
        Control,
        View,
        Script,
        Symbol,
        Path,
        Node,
        Jump,
        CompareJump,
        Variable,
        Value,
        RefReturn,
        UMethod,
        URef,
        RefMethod,
        Method,
        Set,
        Command,
        Compare
    }
}
