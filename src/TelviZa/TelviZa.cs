/*
 * Serves a pizza menu as a WCF REST service. A GET at the root returns the whole menu, a GET with
 * an id returns one pizza, and a POST to orders/{id} records nothing beyond a console line. One
 * service instance holds an in-memory list of three pizzas that every call reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace TelviZa
{
    [DataContract(Namespace="http://evledex/pizza/v2")]
    public class Pizza
    {
        [DataMember]
        public string PizzaId;
        [DataMember]
        public string PizzaName;
        [DataMember]
        public double PizzaPrice;
    }

    [ServiceContract(Namespace="http://evledex/pizza/v2")]
    public interface IPizzaService
    {
        [OperationContract]
        [WebGet(UriTemplate = "")]
        List<Pizza> GetPizzaMenu();

        [OperationContract]
        [WebGet(UriTemplate = "{pizzaId}")]
        Pizza GetPizza(string pizzaId);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "orders/{pizzaId}")]
        void OrderPizza(string pizzaId);

    }
    [ServiceBehavior(Namespace = "http://evledex/pizza/v2", InstanceContextMode = InstanceContextMode.Single)]
    public class PizzaServiceV2 : IPizzaService
    {
        /// <summary>
        /// Because InstanceContextMode is Single, this one list is shared by all requests.
        /// </summary>
        private List<Pizza> pizzas = new List<Pizza>()
        {
            new Pizza() { PizzaId = "1", PizzaName = "Margarita", PizzaPrice = 14.95 },
            new Pizza() { PizzaId = "2", PizzaName = "Hawaiin", PizzaPrice = 17.95 },
            new Pizza() { PizzaId = "3", PizzaName = "Pepperoni", PizzaPrice = 17.95 }
        };
        public List<Pizza> GetPizzaMenu()
        {
            Console.WriteLine("GetPizzaMenu called.");
            return pizzas;
        }

        public Pizza GetPizza(string id)
        {
            Console.WriteLine("GetPizza called with id: {0}", id);
            // Find returns null when no id matches, such as "4"; the match is exact,
            // case-sensitive string equality.
            return pizzas.Find(p => p.PizzaId.Equals(id));
        }

        public void OrderPizza(string id)
        {
            // Only logs; no order is stored and the menu is unchanged.
            Console.WriteLine("You ordered pizza: {0}", id);
        }
    }

   
}
