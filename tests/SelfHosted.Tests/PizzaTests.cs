using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace SelfHosted.Tests
{
    [TestClass]
    public class PizzaTests
    {
        [TestMethod]
        public void Menu()
        {
            Assert.AreEqual(3, new EvviRel.PizzaService().GetPizzaMenu().Count);
        }
    }
}
