/*
 * Serves the pizza contract from one shared instance, so every request reads the same in-memory
 * menu list.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace EvviRel
{
    //Single instance service. Default is PerCall. 
    [ServiceBehavior(Namespace="http://evledex/pizza",
                    InstanceContextMode = InstanceContextMode.Single)]
    public class PizzaService : IPizzaService
    {

        List<Pizza> pizzas = new List<Pizza>()
            {
                new Pizza() {Id = "1", Name="Margarita", Price=14.95},
                new Pizza() {Id = "2", Name="Hawaiin", Price=17.95},
                new Pizza() {Id = "3", Name="Pepperoni", Price=17.95}
            };

        public List<Pizza> GetPizzaMenu()
        {
            Console.WriteLine("GetPizzaMenu called.");
            return pizzas;
        }

        public Pizza GetPizza(String id)
        {
            Console.WriteLine("GetPizza called with id: {0}", id);
            // Find returns the first pizza whose id matches exactly, or null when none does; for
            // example, id "4" gives null.
            return pizzas.Find(p => p.Id.Equals(id));
        }

        public void OrderPizza(String id)
        {
            // Ordering only logs the id; it is not checked against the menu.
            Console.WriteLine("You ordered pizza: {0}", id);
        }
    }
}
