using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens the channel to the service pStServicio on the application server pStServidor
    /// (host:port), over net.tcp, which gives the session that the contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string pStServidor, string pStServicio)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), "net.tcp://" + pStServidor + "/" + pStServicio);
            KnownTypesBehavior.Apply(factory.Endpoint);
            Channel = factory.CreateChannel();
        }
    }

    /// <summary>
    /// Hands the known types of the contract's operations to each operation's serializer. Mono drops
    /// the operation-level ServiceKnownType, and an object[] carried as object is then refused;
    /// AS_GetProviderNames, which has none of its own, returns one too.
    /// </summary>
    public class KnownTypesBehavior : DataContractSerializerOperationBehavior
    {
        private List<Type> knownTypes;

        public KnownTypesBehavior(OperationDescription operation, List<Type> knownTypes) : base(operation)
        {
            this.knownTypes = knownTypes;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, this.knownTypes);
        }

        public static void Apply(ServiceEndpoint endpoint)
        {
            List<Type> knownTypes = endpoint.Contract.Operations.SelectMany(operation => operation.KnownTypes).Distinct().ToList();
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesBehavior(operation, knownTypes));
            }
        }
    }
}
