using System.ServiceModel;
using Torrozo.Core.WCF;

namespace MECF.Framework.Common.OperationCenter
{
    [ServiceContract]
    public interface IInvokeService
    {
        /// <summary>
        /// Asks the RT to carry out an operation, named "Module.Operation", with its arguments.
        /// </summary>
        [OperationContract]
        void DoOperation(string operation, params object[] args);
    }

    public class InvokeClient : RtClient<InvokeClient, IInvokeService>
    {
        public InvokeClient() : base("InvokeService")
        {
        }
    }
}
