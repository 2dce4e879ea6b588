/*
 * Holds one network request and its reply. Readers compare dataType and treat a null response as a
 * failed exchange.
 */
namespace TordeNo.Networking
{
    class NetMessage
    {
        public string dataType;
        public string sentData;
        public string response;
        public string phpFile;
        public bool isImportant;
        public bool downloadFile;

        public NetMessage() {
        }
    }
}
