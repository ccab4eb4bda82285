/*
 * A single shared instance, created on the first GetInnstance call, holds a client's IP, subnet
 * and gateway strings plus an IsAdded flag. Every caller reads and writes the same values, and
 * nothing here resets them.
 */
namespace DRAVEVIO.SCLTool.Utilities
{
    /// <summary>
    /// Addresses of the client that a client-profile tool put into the CID (ConnectedAP "Dummy" on S1)
    /// </summary>
    public class Client5CommNode
    {
        private static Client5CommNode _instance;
        private bool _isAdded;
        private string _ipAddr = string.Empty;
        private string _ipSubnetAddr = string.Empty;
        private string _ipGatewayAddr = string.Empty;

        /// <summary>
        /// Private so that instances come only from GetInnstance.
        /// </summary>
        private Client5CommNode()
        {
        }

        public static Client5CommNode GetInnstance()
        {
            // Lazily created on first use; later calls return the same object with whatever values
            // were set.
            if (_instance == null)
            {
                _instance = new Client5CommNode();
            }
            return _instance;
        }

        public bool IsAdded
        {
            get { return _isAdded; }
            set { _isAdded = value; }
        }

        public string IPAddr
        {
            get { return _ipAddr; }
            set { _ipAddr = value; }
        }

        public string IPSubnetAddr
        {
            get { return _ipSubnetAddr; }
            set { _ipSubnetAddr = value; }
        }

        public string IPGatewayAddr
        {
            get { return _ipGatewayAddr; }
            set { _ipGatewayAddr = value; }
        }
    }
}
