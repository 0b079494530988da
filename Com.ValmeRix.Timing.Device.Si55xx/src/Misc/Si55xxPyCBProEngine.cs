/*
 * Binds the generic Python design engine to the Si55xx part family and its cross-process
 * singleton, passing on the callback for when the server is created.
 */
using System;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    public class Si55xxPyCBProEngine : PyCBProEngine<Si55xxPyCrossProcessSingleton>
    {              
        public Si55xxPyCBProEngine(Action py_server_created_callback) : base(PartFamilyID.Si55xx, py_server_created_callback) {  }
    }
}
