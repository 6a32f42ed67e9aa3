/*
 * Declares a single parameterless Handle method for handlers.
 */
namespace OpenSEMI.ClientBase
{
    public interface IHandler
    {
        void Handle();
    }
}
