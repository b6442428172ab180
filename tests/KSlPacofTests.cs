using KSlPacofBD;
using System;
using System.ServiceModel;
using Xunit;

namespace KSlPacofBD.Tests
{
	public class KSlPacofTests : IDisposable
	{
		static int siguientePuerto = 18523;
		readonly int puerto = siguientePuerto++;
		ServiceHost host;
		readonly KSlPacof bridge = new KSlPacof();

		public KSlPacofTests()
		{
			host = PayrollService.PayrollService.Abrir(puerto);
			bridge.Set_Appserver("net.tcp://localhost:" + puerto + "/", "KSlPacofWCF");
		}

		public void Dispose()
		{
			bridge.Dispose();
			host.Close();
		}

		int Login(string usuario, out object salida, out string error)
		{
			return bridge.ProgramLogin(new object[] { usuario, "clave" }, out salida, out error);
		}

		[Fact]
		public void ConectaEInicia()
		{
			object salida;
			string error;
			Assert.Equal(0, Login("ana", out salida, out error));
			Assert.Equal(new object[] { "ana" }, (object[])salida);
			Assert.Equal("", error);
		}
	}
}
