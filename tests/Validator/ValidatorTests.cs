/*
 * Runs DispatchValidator in a throwaway install under the temp folder, inside a separate
 * application domain whose ApplicationBase is that install. RunValidator and InValidatorInstall
 * follow the same steps: build the install with LayOutInstall, create the domain, drive it through
 * a MarshalByRefObject proxy, unload the domain and delete the folder. RunValidator also restores
 * the database when it is missing, writes the local configuration with the given password, clicks
 * Validate through ValidatorWindow and returns the lines of PreValidationlog.txt. The download
 * tests serve a file over HTTPS from ComponentServer and read WebException statuses as strings
 * through ComponentDownload.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Dispatcher.Tests.Backup;
using DispatcherShared;
using DispatchValidator;
using Xunit;

namespace Dispatcher.Tests.Validator
{
    /// <summary>
    /// DispatchValidator's pre-install checks, run from its window (Validate) in an install of its own: the programs of bin
    /// linked into &lt;install&gt;/bin beside the CDE Wrapper settings, with the local configuration given.
    /// </summary>
    public class ValidatorTests
    {
        [Fact]
        public void ValidateChecksTheLocalDatabaseAndUploadAndLogsOneResultPerCheck()
        {
            // The real password is used, so the Postgres check and the map address read from the
            // database are expected to succeed.
            string[] log = RunValidator(SharedProperties.PGPassword);

            // Only the Postgres and Amazon S3 checks must pass; the other checks may pass or fail,
            // but each must still log a result.
            Assert.Contains(log, line => line.EndsWith("----> Validation Passed: Postgres"));
            Assert.Contains(log, line => line.EndsWith("----> Validation Passed: Amazon S3"));
            // The map version read from the database builds the map page's address.
            string mapPath = "----> Path: " + SharedProperties.LocalConfiguraion.AppSettings.Settings["dispatcher_webcarduri"].Value.TrimEnd('/') + "/V_";
            // The segment after V_ may be anything without a slash. TrimEnd drops a trailing slash
            // from the configured address, so the path gets "/V_" rather than "//V_".
            Assert.Contains(log, line => Regex.IsMatch(line, Regex.Escape(mapPath) + "[^/]+/map-service/GoogleMap/Index.html$"));
            foreach (string check in new[] { "Dispatcher UI", "Google map Api script", "Postgres", "ODBC", "CDE Wrapper", "Index.html file", "Amazon S3" })
            {
                // Assert.Single fails both when a check logs no result and when it logs two, for
                // example a pass and a failure.
                Assert.Single(log, line => line.EndsWith("----> Validation Passed: " + check) || line.EndsWith("----> Validation failed for: " + check));
            }
            int failed = log.Count(line => line.Contains("----> Validation failed for: "));
            // The summary line's count must equal the number of failure lines found in the log.
            Assert.Contains(log, line => line.EndsWith("----> Validations Failed: " + failed));
        }

        [Fact]
        public void WrongDatabasePasswordFailsThePostgresCheckAndTheMapCheck()
        {
            // The wrong password goes only into the install's copy of the local configuration; the
            // file in bin is left unchanged.
            string[] log = RunValidator("not-the-password");

            Assert.Contains(log, line => line.EndsWith("----> Validation failed for: Postgres"));
            // This relies on the database server's own error text being written to the log.
            Assert.Contains(log, line => line.Contains("password authentication failed"));
            // The map check reads its version from the database, so it reports the database error
            // instead of a path.
            Assert.Contains(log, line => line.EndsWith("----> Database inaccessible. Cannot fetch Index.html file"));
        }

        [Fact]
        public void IgnoreSslAcceptsTheServersCertificateForTheComponentsDownloadsOnly()
        {
            // Each server makes a new self-signed certificate that the machine does not trust, so
            // any request that verifies it ends in TrustFailure.
            using (var server = new ComponentServer(Encoding.ASCII.GetBytes("component")))
            {
                InValidatorInstall((download, install) =>
                {
                    Assert.Null(download.Component(server.Url, true));
                    // The order matters: a plain request made after an ignoring download still
                    // fails, so ignoring SSL for one component does not carry over to other
                    // requests in the domain.
                    Assert.Equal("TrustFailure", download.Plain(server.Url));
                    Assert.Null(download.Component(server.Url, true));
                    Assert.Equal("TrustFailure", download.Component(server.Url, false));
                });
            }
        }

        [Fact]
        public void ADownloadedComponentIsSavedByteForByte()
        {
            byte[] zip = { 0x50, 0x4B, 0x03, 0x04, 0x14, 0x00, 0xFF, 0xFE, 0x80, 0x00, 0xC3, 0x28, 0x0A };
            using (var server = new ComponentServer(zip))
            {
                InValidatorInstall((download, install) =>
                {
                    Assert.Null(download.Component(server.Url, true));
                    // The file is saved in the install folder under the URL's file name, which is
                    // unique for each server.
                    Assert.Equal(zip, File.ReadAllBytes(Path.Combine(install, Path.GetFileName(server.Url))));
                });
            }
        }

        /// <summary>
        /// Runs the downloads in the validator's install and application domain, as RunValidator does (the validator's
        /// assembly is loaded from there only).
        /// </summary>
        private static void InValidatorInstall(Action<ComponentDownload, string> test)
        {
            // The trailing slash is trimmed so that Path.GetDirectoryName in LayOutInstall returns
            // bin's parent, where CDE Wrapper is found, and not bin itself.
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            string root = Path.Combine(Path.GetTempPath(), "j_validator_" + Process.GetCurrentProcess().Id);
            string install = Path.Combine(root, "bin");
            Directory.CreateDirectory(install);
            try
            {
                LayOutInstall(bin, root, install);
                // With ApplicationBase set to the install, the validator's assembly is resolved
                // from the copy in the install rather than from bin.
                AppDomain domain = AppDomain.CreateDomain("DispatchValidator", null, new AppDomainSetup { ApplicationBase = install });
                try
                {
                    // The proxy's object lives in the new domain, so every call through it runs
                    // there.
                    test((ComponentDownload)domain.CreateInstanceAndUnwrap(typeof(ComponentDownload).Assembly.FullName, typeof(ComponentDownload).FullName), install);
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            }
            finally
            {
                // rm -rf deletes the symbolic links themselves and does not follow them into bin.
                PrivateInstall.Shell("rm -rf '" + root + "'");
            }
        }

        /// <summary>
        /// Every file in bin is linked into the install. The links to the local configuration, the
        /// log and the validator are then removed, so the install writes its own files and does not
        /// change bin through a link.
        /// </summary>
        private static void LayOutInstall(string bin, string root, string install)
        {
            // The validator itself is copied: its log and the CDE Wrapper folder are found from where it stands.
            PrivateInstall.Shell("ln -s '" + bin + "'/* '" + install + "'/ && cd '" + install + "' && rm -f DispatcherLocal.config PreValidationlog.txt"
                + " DispatchValidator.exe && cp '" + bin + "/DispatchValidator.exe' . && ln -s '" + Path.GetDirectoryName(bin) + "/CDE Wrapper' '" + root + "/'");
        }

        private static string[] RunValidator(string password)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            // One folder per test process: Mono keeps the validator's assembly, loaded in the first domain, for the later ones.
            string root = Path.Combine(Path.GetTempPath(), "j_validator_" + Process.GetCurrentProcess().Id);
            string install = Path.Combine(root, "bin");
            Directory.CreateDirectory(install);
            // The restore runs only when no database of that name exists; a count of "0" means it
            // is missing.
            if (PrivateInstall.Scalar("postgres", "SELECT count(*) FROM pg_database WHERE datname = 'DispatchConsoleUTF'").ToString() == "0")
            {
                PrivateInstall.Shell("cd '" + bin + "' && mono DbRestore.exe 2013");
            }
            try
            {
                LayOutInstall(bin, root, install);
                XDocument local = XDocument.Load(Path.Combine(bin, SharedProperties.LocalConfigurationFileName));
                // Single throws when the configuration has no PGPassword key, or has more than
                // one.
                local.Descendants("add").Single(add => (string)add.Attribute("key") == "PGPassword").SetAttributeValue("value", password);
                local.Save(Path.Combine(install, SharedProperties.LocalConfigurationFileName));

                // ConfigurationFile points the domain at the validator's own configuration file
                // and not at the test runner's.
                AppDomain domain = AppDomain.CreateDomain("DispatchValidator", null, new AppDomainSetup
                {
                    ApplicationBase = install,
                    ConfigurationFile = Path.Combine(install, "DispatchValidator.exe.config")
                });
                try
                {
                    var run = (ValidatorWindow)domain.CreateInstanceAndUnwrap(typeof(ValidatorWindow).Assembly.FullName, typeof(ValidatorWindow).FullName);
                    run.ClickValidate();
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
                // The log is read only after the domain has been unloaded, once the run and its
                // window are finished.
                return File.ReadAllLines(Path.Combine(install, "PreValidationlog.txt"));
            }
            finally
            {
                PrivateInstall.Shell("rm -rf '" + root + "'");
            }
        }

        /// <summary>
        /// One component file served over HTTPS on 127.0.0.1 with a self-signed certificate (made by openssl); each
        /// connection gets the file and is closed.
        /// </summary>
        private sealed class ComponentServer : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system choose a free port; the Url property reads the chosen one.
            /// </summary>
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly X509Certificate2 _certificate;
            private readonly byte[] _content;

            public ComponentServer(byte[] content)
            {
                _content = content;
                string folder = Path.Combine(Path.GetTempPath(), "j_component_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                // openssl writes a key and a certificate, then packs them into a PKCS#12 file with
                // the password x, which X509Certificate2 loads next. The folder is deleted as soon
                // as the file is loaded.
                PrivateInstall.Shell("cd '" + folder + "' && openssl req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -days 1 -subj /CN=127.0.0.1 2>/dev/null"
                    + " && openssl pkcs12 -export -in cert.pem -inkey key.pem -out cert.pfx -passout pass:x -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
                _certificate = new X509Certificate2(Path.Combine(folder, "cert.pfx"), "x");
                Directory.Delete(folder, true);
                _listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
                // The port is known only after Start, so the Url is built last. A new GUID in the
                // file name keeps every server's file name distinct.
                Url = "https://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/component-" + Guid.NewGuid().ToString("N") + ".zip";
            }

            public string Url { get; private set; }

            private void Serve()
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        // Dispose stops the listener, which makes this call throw and ends the
                        // thread through the return below.
                        client = _listener.AcceptTcpClient();
                    }
                    catch (System.Exception)
                    {
                        return;
                    }
                    using (client)
                    using (var ssl = new SslStream(client.GetStream()))
                    {
                        try
                        {
                            ssl.AuthenticateAsServer(_certificate);
                            // The request's headers end with an empty line.
                            for (int ends = 0, b; ends < 4 && (b = ssl.ReadByte()) >= 0; ends = (b == '\r' || b == '\n') ? ends + 1 : 0)
                            {
                            }
                            // Content-Length and Connection: close tell the client where the body
                            // ends, since the connection is disposed right after the body is
                            // written.
                            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + _content.Length + "\r\nConnection: close\r\n\r\n");
                            ssl.Write(head, 0, head.Length);
                            ssl.Write(_content, 0, _content.Length);
                        }
                        catch (System.Exception)
                        {
                            // A client that refused the certificate.
                        }
                    }
                }
            }

            public void Dispose()
            {
                _listener.Stop();
            }
        }

        /// <summary>
        /// The validator's download of a component (its options: SSL verification ignored or not), and a plain request,
        /// in the install's own application domain. Each gives null when done, else the WebException's status (the
        /// exception itself is not passed out: Mono crashes unloading the domain after that).
        /// </summary>
        public class ComponentDownload : MarshalByRefObject
        {
            public string Component(string url, bool ignoreSsl)
            {
                return Failure(() => FileDownloader.DownloadComponent(new ComponentDetail { ComponentUri = url, ComponentOptions = new DownloadSettings { IgnoreSSLVerification = ignoreSsl } }));
            }

            public string Plain(string url)
            {
                return Failure(() => WebRequest.Create(url).GetResponse().Close());
            }

            /// <summary>
            /// Only a WebException is turned into a status string; any other exception passes out
            /// of the domain to the test.
            /// </summary>
            private static string Failure(Action request)
            {
                try
                {
                    request();
                    return null;
                }
                catch (WebException e)
                {
                    return e.Status.ToString();
                }
            }
        }

        /// <summary>
        /// The validator window in the install's own application domain: Validate is clicked and the run's "Done..."
        /// message answered.
        /// </summary>
        public class ValidatorWindow : MarshalByRefObject
        {
            public void ClickValidate()
            {
                DispatchValidator.Validator form = null;
                var shown = new ManualResetEvent(false);
                // Application.Run needs a thread of its own, set to STA before it starts, because
                // this call blocks on that thread while the form stays open.
                var ui = new Thread(() =>
                {
                    form = new DispatchValidator.Validator();
                    form.Shown += (sender, e) => shown.Set();
                    Application.Run(form);
                });
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                // The form exists only once Shown has fired, so the field is read after waiting up
                // to 60 seconds.
                Assert.True(shown.WaitOne(60000));
                // btnValidate is a private field, so it is read by reflection; the click is then
                // sent to the UI thread through Invoke.
                var button = (Button)typeof(DispatchValidator.Validator).GetField("btnValidate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                form.Invoke(new MethodInvoker(button.PerformClick));
                Form done = null;
                // Application.OpenForms is read on the UI thread; any open form other than the
                // main window is taken as the run's message.
                PrivateInstall.WaitFor(() => (done = (Form)form.Invoke(new Func<Form>(() => Application.OpenForms.Cast<Form>().FirstOrDefault(open => open != form)))) != null, 300);
                form.Invoke(new MethodInvoker(done.Close));
                // The main form is closed only after the button is enabled again.
                PrivateInstall.WaitFor(() => (bool)form.Invoke(new Func<bool>(() => button.Enabled)), 30);
                form.Invoke(new MethodInvoker(form.Close));
                // The UI thread must end within 30 seconds of the close, or the test fails.
                Assert.True(ui.Join(30000));
            }
        }
    }
}
