/*
 * Interface for factories, each of which produces a ProtocolObject on request.
 */
namespace Network
{
    public interface ProtoclObjectFactory
    {
	    ProtocolObject CreateObject();
    }
}
