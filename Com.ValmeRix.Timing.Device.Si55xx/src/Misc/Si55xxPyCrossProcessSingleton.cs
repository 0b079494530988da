/*
 * Once bootstrapped, imports a Python module whose name joins two constants, then keeps its api
 * attribute as PyAPI for later calls.
 */
using Com.ValmeRix.Timing.Device.PyDesign;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    public class Si55xxPyCrossProcessSingleton : PyCBProEngineCrossProcessSingleton<Si55xxPyCrossProcessSingleton>
    {
        protected override void Bootstrapped()
        {
            dynamic py_server = A.Python.Import(A.FNF._2018_09_06_1342 + A.FNF._2018_10_17_1614);
            PyAPI = py_server.api;
        }
    }
}
