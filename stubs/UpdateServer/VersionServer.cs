// Stand-in for the tax authority's update servers: the admin/balancing web service ServerBalancer (FindServer,
// StartDownloadSession, GetLastestVersionCode) and the file server DownloadVersion (GetBlock, InformUpdateResult),
// answered as SOAP 1.1 (document/literal, namespace http://tempuri.org/) on 127.0.0.1, from a folder holding the
// files of one version, laid out as they are installed under the program's folder. Files and blocks are signed with
// the server's RSA key (PKCS#1 v1.5, SHA-512); GetLastestVersionCode hands out its public key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace UpdateServer
{
    /// <summary>One InformUpdateResult received from a client.</summary>
    public class UpdateResult
    {
        public bool Successfull;
        public string SessionId, ClientGuid, TaxCode, ClientVersion;
        public int Size;

        public override string ToString()
        {
            return "InformUpdateResult successfull=" + Successfull + " session=" + SessionId + " client=" + ClientGuid
                + " tax_code=" + TaxCode + " client_version=" + ClientVersion + " size=" + Size;
        }
    }

    public class VersionServer
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Tempuri = "http://tempuri.org/";
        private const int BalancingPerFile = 1;

        private readonly string folder;
        private readonly string version;
        private readonly int blockLen;
        private readonly RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048);
        private HttpListener listener;
        private string baseUrl;

        /// <summary>The results the clients reported, in order.</summary>
        public readonly List<UpdateResult> Results = new List<UpdateResult>();
        public event Action<UpdateResult> ResultReceived;

        /// <param name="keyXml">RSA private key (.NET XML); null: a new key.</param>
        public VersionServer(string folder, string version, string keyXml = null, int blockLen = 65536)
        {
            this.folder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar);
            this.version = version;
            this.blockLen = blockLen;
            if (keyXml != null) rsa.FromXmlString(keyXml);
        }

        /// <summary>The address of ServerBalancer, the one the program's update settings take.</summary>
        public string BalancerUrl { get { return baseUrl + "ServerBalancer.asmx"; } }

        /// <summary>Listens on 127.0.0.1:port (0: a free port).</summary>
        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            baseUrl = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            int status = 200;
            XElement body;
            try
            {
                XDocument request;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    request = XDocument.Parse(reader.ReadToEnd());
                XElement call = request.Root.Element(Soap + "Body").Elements().First();
                body = new XElement(Tempuri + (call.Name.LocalName + "Response"), Operate(call));
            }
            catch (Exception ex)
            {
                status = 500;
                body = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex.Message));
            }
            var envelope = new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body)));
            byte[] bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private object[] Operate(XElement call)
        {
            Func<string, string> arg = name => (string)call.Element(Tempuri + name);
            string op = call.Name.LocalName;
            switch (op)
            {
                case "FindServer":
                    return Out(op, 0, "file_server_uri", baseUrl + "DownloadVersion.asmx", "lastest_version_code", version);
                case "StartDownloadSession":
                    return Out(op, Guid.NewGuid().ToString(), "bal_mode", BalancingPerFile);
                case "GetLastestVersionCode":
                    {
                        string[] files = Files();
                        var info = new List<string>();
                        var signatures = new MemoryStream();
                        for (int i = 0; i < files.Length; i++)
                        {
                            byte[] content = File.ReadAllBytes(files[i]);
                            string dir = Path.GetDirectoryName(files[i]).Substring(folder.Length).Replace(Path.DirectorySeparatorChar, '\\');
                            int blocks = (content.Length + blockLen - 1) / blockLen;
                            info.Add(string.Join("|", blockLen, blocks, content.Length, i, dir == "" ? "\\" : dir, Path.GetFileName(files[i]), "0"));
                            signatures.Write(Sign(content), 0, rsa.KeySize / 8);
                        }
                        return Out(op, 0, "version_code", version, "download_info_str", string.Join("\n", info),
                            "public_key", rsa.ToXmlString(false), "signatures_list", signatures.ToArray(), "sign_len", rsa.KeySize / 8);
                    }
                case "GetBlock":
                    {
                        string[] files = Files();
                        int fileInd = int.Parse(arg("file_ind")), blockInd = int.Parse(arg("block_ind"));
                        if (fileInd < 0 || fileInd >= files.Length)
                            return Out(op, null, "block_signature", null, "err_msg", "file_ind " + fileInd + " is not in version " + version);
                        byte[] content = File.ReadAllBytes(files[fileInd]);
                        int start = blockInd * blockLen;
                        if (blockInd < 0 || start >= content.Length)
                            return Out(op, null, "block_signature", null, "err_msg", "block_ind " + blockInd + " is not in file " + fileInd);
                        byte[] block = new byte[Math.Min(blockLen, content.Length - start)];
                        Array.Copy(content, start, block, 0, block.Length);
                        return Out(op, block, "block_signature", Sign(block), "err_msg", "");
                    }
                case "InformUpdateResult":
                    {
                        var result = new UpdateResult
                        {
                            Successfull = bool.Parse(arg("successfull")),
                            SessionId = arg("session_id"),
                            ClientGuid = arg("clientGuid"),
                            TaxCode = arg("tax_code"),
                            ClientVersion = arg("client_version"),
                            Size = int.Parse(arg("size"))
                        };
                        lock (Results) Results.Add(result);
                        ResultReceived?.Invoke(result);
                        return Out(op, 0);
                    }
                default:
                    throw new InvalidOperationException("unknown web method " + op);
            }
        }

        /// <summary>The version's files, sorted (the index is the file id).</summary>
        private string[] Files()
        {
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        private byte[] Sign(byte[] data)
        {
            lock (rsa) return rsa.SignData(data, CryptoConfig.MapNameToOID("SHA512"));
        }

        /// <summary>The response's elements: &lt;OpResult&gt; then the out parameters (name, value, ...); null values are left out.</summary>
        private static object[] Out(string op, object result, params object[] outs)
        {
            var elements = new List<XElement>();
            if (result != null) elements.Add(new XElement(Tempuri + (op + "Result"), Text(result)));
            for (int i = 0; i + 1 < outs.Length; i += 2)
                if (outs[i + 1] != null) elements.Add(new XElement(Tempuri + (string)outs[i], Text(outs[i + 1])));
            return elements.ToArray();
        }

        private static string Text(object value)
        {
            if (value is byte[]) return Convert.ToBase64String((byte[])value);
            if (value is bool) return (bool)value ? "true" : "false";
            return value.ToString();
        }
    }
}
