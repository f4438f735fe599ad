/*
 * Carries one menu item across the wire; each public field is serialized under the contract
 * namespace.
 */
using System;
using System.Runtime.Serialization;

namespace EvviRel
{
    [DataContract(Namespace="http://evledex/pizza")]
    public class Pizza
    {
        [DataMember]
        public String Id;
        [DataMember]
        public String Name;
        [DataMember]
        public Double Price;
    }
}
