/*
 * Defines the web contract: GET on the base address lists the menu, and GET with an id returns one
 * pizza.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace EvviRel
{
    [ServiceContract(Namespace="http://evledex/pizza")]
    public interface IPizzaService
    {
        [OperationContract]
        [WebGet(UriTemplate="")]
        List<Pizza> GetPizzaMenu();

        [OperationContract]
        [WebGet(UriTemplate="{id}")]
        Pizza GetPizza(String id);

        /// <summary>
        /// Ordering is a POST to orders/{id} and returns nothing.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate="orders/{id}", Method="POST")]
        void OrderPizza(String id);
    }
}
