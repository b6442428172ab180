using System.ServiceModel;

namespace KactusDiscovery
{
	/// <summary>
	/// Creates the client channel to the service named servicio at the base address direccion
	/// (for example net.tcp://localhost:8523/ and KSlPacofWCF). The contract requires a session,
	/// so the binding is net.tcp, with security mode None.
	/// </summary>
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		public ServiceWrapper(string direccion, string servicio)
		{
			EndpointAddress extremo = new EndpointAddress(direccion.TrimEnd('/') + "/" + servicio);
			ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), extremo);
			Channel = factory.CreateChannel();
		}
	}
}
