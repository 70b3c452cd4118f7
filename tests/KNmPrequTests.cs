/*
 * Runs KNmPrequ end to end against a live RemoteAppServer host over net.tcp on loopback. xUnit
 * builds a new instance for each test, so each test opens its own host on a fresh port in the
 * constructor and closes it in Dispose. Conectar points a client at that host and logs in, because
 * the server faults on every other call until ProgramLogin has set a user. The tests check the
 * returned values, how DBNull and server faults reach the client, and how the client recovers
 * after the host restarts.
 */
namespace KNmPrequBD.Tests
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using KactusAppServer;
    using Xunit;

    public class KNmPrequTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the port is already chosen when
        /// the constructor opens the host on it.
        /// </summary>
        private readonly int puerto = PuertoLibre();
        private ServiceHost host;

        public KNmPrequTests()
        {
            host = RemoteAppServer.Abrir(puerto);
        }

        public void Dispose()
        {
            host.Close();
        }

        private static int PuertoLibre()
        {
            // Port 0 lets the operating system pick a free port, which is then read back and
            // released so that the host can bind it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        /// <summary>
        /// The client is returned even when the login fails, so callers can inspect resultado and
        /// error; the caller owns it and disposes it.
        /// </summary>
        private KNmPrequ Conectar(string usuario, out int resultado, out object datos, out string error)
        {
            var prequ = new KNmPrequ();
            // KNmPrequ matches the path that RemoteAppServer.Abrir listens on.
            prequ.Set_Appserver("localhost:" + puerto, "KNmPrequ");
            resultado = prequ.ProgramLogin(new object[] { usuario }, out datos, out error);
            return prequ;
        }

        private KNmPrequ Conectar()
        {
            int resultado;
            object datos;
            string error;
            // The login outcome is discarded; callers only need an open session.
            return Conectar("ana", out resultado, out datos, out error);
        }

        [Fact]
        public void ProgramLogin_inicia_sesion_y_rechaza_usuario_vacio()
        {
            int resultado;
            object datos;
            string error;
            using (Conectar("ana", out resultado, out datos, out error))
            {
                Assert.Equal(0, resultado);
                Assert.Equal(new object[] { "ana" }, (object[])datos);
            }
            // This is a separate connection, and the server keeps one instance per session, so its
            // empty user is rejected by the check for "" and returns 1.
            using (Conectar("", out resultado, out datos, out error))
            {
                Assert.Equal(1, resultado);
                Assert.Equal("Usuario no informado", error);
            }
        }

        [Fact]
        public void BuscarFechaServidor_da_la_hora_del_servidor()
        {
            using (var prequ = Conectar())
            {
                // The one-minute window allows for the two clock readings being taken at different
                // moments.
                Assert.InRange(prequ.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void Generic_envia_el_arreglo_y_DBNull_como_cadena_vacia()
        {
            using (var prequ = Conectar())
            {
                object datos;
                Assert.Equal(0, prequ.Generic(new object[] { "a", 2 }, out datos));
                Assert.Equal(new object[] { "a", 2 }, (object[])datos);
                // The test expects DBNull to reach the server as a one-element array holding "",
                // which the server echoes back.
                prequ.Generic(DBNull.Value, out datos);
                Assert.Equal(new object[] { "" }, (object[])datos);
            }
        }

        [Fact]
        public void EjecutarSQL_devuelve_el_resultado_o_el_error()
        {
            using (var prequ = Conectar())
            {
                object datos;
                string error;
                Assert.Equal(0, prequ.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
                Assert.Equal(new object[] { "SELECT 1" }, (object[])datos);
                // The session survives a call that returns error code 1; the next call on it would
                // still be served.
                Assert.Equal(1, prequ.EjecutarSQL(new object[] { "" }, out datos, out error));
                Assert.Equal("Sentencia SQL vacía", error);
            }
        }

        [Fact]
        public void BuscarPathProgramaArreglo_usa_la_empresa_asignada()
        {
            using (var prequ = Conectar())
            {
                // The company name is session state on the server, so it must be set first;
                // without it each path would come out as "/NOM001".
                prequ.AsignaEmpresa(new object[] { "EMP01" });
                object datos;
                prequ.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "", "U", "ana", out datos);
                Assert.Equal(new object[] { "EMP01/NOM001", "EMP01/NOM002" }, (object[])datos);
            }
        }

        [Fact]
        public void ActualizarSalidas_y_GenerarRMT()
        {
            using (var prequ = Conectar())
            {
                prequ.ActualizarSalidas("NOM001");
                // The server returns the array length, which is 3 here.
                Assert.Equal(3, prequ.GenerarRMT(new object[] { "a", "b", "c" }));
            }
        }

        [Fact]
        public void AS_ApplyUpdates_y_AS_Execute_escriben_por_el_proveedor()
        {
            using (var prequ = Conectar())
            {
                int errores, registros;
                object owner = null, parametros = null;
                // The server returns null, and the test expects the client to hand it back as
                // DBNull.Value.
                Assert.Equal(DBNull.Value, prequ.AS_ApplyUpdates("dspA", "delta", 0, out errores, ref owner));
                Assert.Equal(0, errores);
                prequ.AS_Execute("dspB", "DELETE FROM B", ref parametros, ref owner);
                // Each provider name keeps the last Delta or CommandText written in this session,
                // so dspB returns the command text.
                Assert.Equal("delta", prequ.AS_GetRecords("dspA", -1, out registros, 0, "", ref parametros, ref owner));
                Assert.Equal("DELETE FROM B", prequ.AS_GetRecords("dspB", -1, out registros, 0, "", ref parametros, ref owner));
            }
        }

        [Fact]
        public void AS_GetRecords_y_demas_lecturas_por_el_proveedor()
        {
            using (var prequ = Conectar())
            {
                int errores, registros;
                object owner = null;
                object parametros = DBNull.Value;
                // Before any write, the provider has no entry, so the result is null with RecsOut
                // 0.
                Assert.Null(prequ.AS_GetRecords("dspA", -1, out registros, 0, null, ref parametros, ref owner));
                Assert.Equal(0, registros);
                Assert.Equal("", parametros);
                prequ.AS_ApplyUpdates("dspA", "delta", 0, out errores, ref owner);
                // The test uses an int here and an object array below to check that the client
                // accepts both a scalar and an array as Params.
                parametros = 7;
                Assert.Equal("delta", prequ.AS_GetRecords("dspA", -1, out registros, 0, null, ref parametros, ref owner));
                Assert.Equal(1, registros);
                parametros = new object[] { "a", 1 };
                Assert.Equal("delta", prequ.AS_GetRecords("dspA", -1, out registros, 0, "SELECT", ref parametros, ref owner));
                Assert.Equal("dspA", prequ.AS_GetProviderNames());
                Assert.Equal("dspA", prequ.AS_GetParams("dspA", ref owner));
                Assert.Equal("fila", prequ.AS_RowRequest("dspA", "fila", 1, ref owner));
                // The server returns Data.Length, so two elements give 2, and a DBNull that gives
                // 1 must arrive wrapped as a one-element array.
                Assert.Equal(2, prequ.AS_DataRequest("dspA", new object[] { "a", "b" }));
                Assert.Equal(1, prequ.AS_DataRequest("dspA", DBNull.Value));
            }
        }

        [Fact]
        public void Un_fallo_del_servidor_llega_como_COMException()
        {
            using (var prequ = new KNmPrequ())
            {
                prequ.Set_Appserver("localhost:" + puerto, "KNmPrequ");
                // With no login, Atiende throws FaultException; the test expects its message to
                // surface unchanged inside a COMException.
                var e = Assert.Throws<COMException>(() => prequ.BuscarFechaServidor());
                Assert.Equal("Sesión no iniciada", e.Message);
            }
        }

        [Fact]
        public void Tras_perder_la_conexion_vuelve_a_iniciar_sesion_y_reintenta()
        {
            using (var prequ = Conectar())
            {
                int errores, registros;
                object owner = null, parametros = DBNull.Value, datos;
                string error;
                Action[] llamadas =
                {
                    () => prequ.AS_GetRecords("dspA", -1, out registros, 0, "", ref parametros, ref owner),
                    () => prequ.AS_ApplyUpdates("dspA", "delta", 0, out errores, ref owner),
                    () => Assert.Equal(0, prequ.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error)),
                };
                foreach (var llamada in llamadas)
                {
                    // The host restarts before every call, so each call meets a dropped channel
                    // and a new server session with no user; it passes only if the client logs in
                    // again and retries. Reassigning host lets Dispose close the latest host.
                    host.Close();
                    host = RemoteAppServer.Abrir(puerto);
                    llamada();
                }
            }
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            var prequ = Conectar();
            prequ.Dispose();
            var e = Assert.Throws<COMException>(() => prequ.BuscarFechaServidor());
            // The test expects a call after Dispose to fail as a COMException whose message names
            // ObjectDisposedException.
            Assert.Contains("ObjectDisposedException", e.Message);
        }
    }
}
