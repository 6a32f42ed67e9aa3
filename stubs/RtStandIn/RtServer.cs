using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using MECF.Framework.Common.Account.Extends;
using MECF.Framework.Common.DataCenter;
using MECF.Framework.Common.OperationCenter;
using MECF.Framework.Common.RecipeCenter;
using Torrozo.Core.WCF;

namespace RtStandIn
{
    /// <summary>
    /// Hosts each RT service on the address that the client endpoint of the same contract has in
    /// the config file.
    /// </summary>
    public class RtServer
    {
        private readonly List<ServiceHost> _hosts = new List<ServiceHost>();

        public RtState State { get; private set; }

        public static RtServer Start(string settingsFolder, string recipeFolder = null)
        {
            var server = new RtServer();
            server.State = new RtState(Path.Combine(settingsFolder, "RtSettings.xml"),
                recipeFolder ?? Path.Combine(settingsFolder, "Recipes"));
            foreach (var endpoint in RtEndpoints.All)
            {
                var host = new ServiceHost(server.CreateService(endpoint.Contract));
                var service = host.AddServiceEndpoint(endpoint.Contract, RtEndpoints.Binding, endpoint.Address);
                KnownTypesBehavior.Apply(service.Contract);
                host.Open();
                server._hosts.Add(host);
            }
            return server;
        }

        private object CreateService(string contract)
        {
            if (contract == typeof(IQueryDataService).FullName) return new QueryDataService(State);
            if (contract == typeof(IInvokeService).FullName) return new InvokeService(State);
            if (contract == typeof(IRecipeService).FullName) return new RecipeService(State);
            if (contract == typeof(IEventService).FullName) return new EventService(State);
            if (contract == typeof(IAccountService).FullName) return new AccountService(State.Settings);
            throw new ConfigurationErrorsException("no RT service for " + contract);
        }

        public void Close()
        {
            _hosts.ForEach(h => h.Close());
        }
    }
}
