/*
 * Hands each operation and its arguments straight to the shared state's Apply.
 */
using System.ServiceModel;
using MECF.Framework.Common.OperationCenter;

namespace RtStandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class InvokeService : IInvokeService
    {
        private readonly RtState _state;

        public InvokeService(RtState state)
        {
            _state = state;
        }

        public void DoOperation(string operation, params object[] args)
        {
            _state.Apply(operation, args);
        }
    }
}
