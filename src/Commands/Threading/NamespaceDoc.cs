namespace FenroTor.UI.Commands.Threading
{
    /// <summary>
    /// Kept only for namespace documentation.
    /// </summary>
    class NamespaceDoc
    {
        //this class just holds the namespace documentation for doxygen
    }
}
