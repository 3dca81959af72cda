// Stand-in for Lotus Domino's COM interop (Interop.Domino.dll), a host program that is not here.
// GalneVan.Tools.SysUtil.ISLotusNotesInstalled loads the real interop from disk at run time and
// only needs this interface to call Initialize on the session it creates.
namespace Domino
{
    public interface ISession
    {
        void Initialize(string Password);
    }
}
