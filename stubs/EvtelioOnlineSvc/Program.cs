// Stand-in for the Evtelio online service (the product's server, not to be had here): a console
// program that hosts the client's own service contract (Reference.cs) on this machine, with
// accounts read from accounts.txt and kept in memory. It hands out no licence string.
// Usage: EvtelioOnlineSvc.exe [address [accounts file]]; the address defaults to App.config's.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using LoginAccount.EvtelioOnlineSvc;

namespace EvtelioOnlineSvc
{
    class Account
    {
        public string Password;
        public bool Activated;
        public ClientSettings Settings = new ClientSettings();
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    class Service : IEvtelioOnlineSvc
    {
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        readonly string packagesDir;

        public Service(string accountsFile)
        {
            packagesDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(accountsFile)), "packages");
            foreach (string line in File.ReadAllLines(accountsFile))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                    continue;
                string[] f = line.Split('\t');
                Account a = new Account { Password = f[1], Activated = bool.Parse(f[2]) };
                a.Settings.DefaultDownloadDir = f[3];
                a.Settings.AutoDownloadMyApps = bool.Parse(f[4]);
                a.Settings.ConfirmRemove = bool.Parse(f[5]);
                a.Settings.OnRemoveDeleteCarrierExe = bool.Parse(f[6]);
                a.Settings.VotingEnabled = bool.Parse(f[7]);
                accounts[f[0]] = a;
            }
        }

        static FaultException Fault(string code, string message)
        {
            return new FaultException(message, new FaultCode(code));
        }

        static void Record(string what)
        {
            Console.WriteLine(what);
        }

        Account ValidAccount(string userName, string password)
        {
            Account a;
            lock (accounts)
                if (userName == null || !accounts.TryGetValue(userName, out a) || a.Password != password)
                    throw Fault("InvalidCredentials", "Wrong user name or password.");
            if (!a.Activated)
                throw Fault("AccountNotActivated", "The account is not activated yet.");
            return a;
        }

        public AccountInfo AccountValidate(string userName, string password)
        {
            return new AccountInfo { ClientSettings = ValidAccount(userName, password).Settings };
        }

        public MembershipCreateStatus AccountCreate(string userName, string password, int subscribeToNews, AccountUsageInfo accountUsageInfo)
        {
            lock (accounts)
            {
                if (accounts.ContainsKey(userName))
                    return MembershipCreateStatus.DuplicateUserName;
                accounts[userName] = new Account { Password = password };
            }
            Record("account-created " + userName);
            return MembershipCreateStatus.Success;
        }

        public void AccountSendActivationMail(string userName, int subscribeToNews, AccountUsageInfo accountUsageInfo)
        {
            lock (accounts)
                if (userName == null || !accounts.ContainsKey(userName))
                    throw Fault("UnknownUser", "No such account.");
            Record("activation-mail " + userName);
        }

        public string LibraryAppSignedUrl(string userName, string password, string productId, Guid? clientId, string machineName, string machineUserName, string cloudPkgId)
        {
            ValidAccount(userName, password);
            string file = Path.Combine(packagesDir, Path.GetFileName(cloudPkgId ?? "") + ".exe");
            if (!File.Exists(file))
                throw Fault("PackageNotFound", "No such package.");
            return new Uri(file).AbsoluteUri;
        }

        public void LibraryAppVote(string userName, string password, string cloudPkgId, bool works)
        {
            Record("vote " + cloudPkgId + " " + (works ? "works" : "problem") + " " + userName);
        }
    }

    // Mono's ServiceHost turns every exception into an internal fault; this hands the client the
    // FaultException that the service threw, with its code.
    class FaultBehavior : IServiceBehavior, IErrorHandler
    {
        public bool HandleError(Exception error) { return true; }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            FaultException fe = error as FaultException ?? Fault(error);
            fault = Message.CreateMessage(version, fe.CreateMessageFault(), fe.Action);
        }

        static FaultException Fault(Exception error)
        {
            Console.Error.WriteLine(error);
            return new FaultException(error.Message, new FaultCode("ServerError"));
        }

        public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
        {
            foreach (ChannelDispatcher d in host.ChannelDispatchers)
                d.ErrorHandlers.Add(this);
        }

        public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters) { }
        public void Validate(ServiceDescription description, ServiceHostBase host) { }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["address"];
            string accountsFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.txt");
            ServiceHost host = new ServiceHost(new Service(accountsFile), new Uri(address));
            host.AddServiceEndpoint(typeof(IEvtelioOnlineSvc), new BasicHttpBinding(), "");
            host.Description.Behaviors.Add(new FaultBehavior());
            host.Open();
            Console.WriteLine("listening " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
