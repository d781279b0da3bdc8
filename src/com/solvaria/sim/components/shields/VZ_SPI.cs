/*
 * Data-listener component whose callbacks do nothing: dataArrived always returns 0 and dataSent
 * ignores its size, leaving subclasses to override both.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria;

namespace com.solvaria.sim.components.shields
{

	[ComVisible(true)]
	public class VZ_SPI : OpenBELNONORComponent, IDataListener
	{
        #region IDataListener Members

        public virtual byte dataArrived(byte port, Object source)
        { 
            return 0;
        }

        public virtual void dataSent(int bufferSize)
        { 
        }

        #endregion
    }
}
