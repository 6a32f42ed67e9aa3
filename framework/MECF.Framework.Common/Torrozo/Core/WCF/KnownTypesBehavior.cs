using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Description;

namespace Torrozo.Core.WCF
{
    /// <summary>
    /// Hands an operation's [ServiceKnownType] types to its serializer. Mono's WCF leaves them out
    /// of synchronous operations, so a value that travels as object would not pass without it.
    /// </summary>
    public class KnownTypesBehavior : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription _operation;

        public KnownTypesBehavior(OperationDescription operation) : base(operation)
        {
            _operation = operation;
        }

        public static void Apply(ContractDescription contract)
        {
            foreach (var operation in contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesBehavior(operation));
            }
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, (knownTypes ?? new Type[0]).Union(_operation.KnownTypes).ToList());
        }
    }
}
