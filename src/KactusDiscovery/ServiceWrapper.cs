using System.ServiceModel;

namespace KactusDiscovery
{
	/// <summary>
	/// Creates the client channel to the service named valueB at the base address valueA
	/// (for example net.tcp://localhost:8523/ and KSlPacofWCF). The contract requires a session,
	/// so the binding is net.tcp, with security mode None.
	/// </summary>
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		public ServiceWrapper(string valueA, string valueB)
		{
			EndpointAddress direccion = new EndpointAddress(valueA.TrimEnd('/') + "/" + valueB);
			ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), direccion);
			Channel = factory.CreateChannel();
		}
	}
}
