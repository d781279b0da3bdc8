/*
 * Models one net made of several voltage nodes. The constructor computes, once, which node drives
 * the net and what voltage any pull-up and pull-down resistors would set. Voltage and
 * PreviousVoltage report the driving source when there is one, and otherwise the divider value.
 * computeNodeState must be called again after the members' sources or resistors change, because
 * the results are cached in fields.
 */
using System;
using System.Collections.Generic;


namespace com.solvaria.openBELNONOR
{
    internal class VoltageNet
    {
        private List<OpenBELNONORVoltage> netList;
        private OpenBELNONORVoltage _voltageSource;
        private interfaces.IopenBELNONORInterface _voltageSourceComponent;
        private int netIndexMin;
        double myVoltageDividerVoltage;
        private interfaces.IopenBELNONORInterface _changeMaker;

        public VoltageNet(List<OpenBELNONORVoltage> netList, interfaces.IopenBELNONORInterface changeMaker)
        { this.netList = netList;
          this._changeMaker = changeMaker;
          if (changeMaker == null)
          { changeMaker = null;
          }
          // The cached source, index and divider fields are valid only after this call.
          this.computeNodeState();
        }
        public bool DigitalWrite { get; set; }

        public String NetMembership()
        {   String value = "[\r\n";
            foreach (OpenBELNONORVoltage voltage in netList)
                value += voltage.NetMembershipInfo();
            value += "]\r\n";
            return value;
        }
        public interfaces.IopenBELNONORInterface ChangeMaker
        {
            get { return _changeMaker; }
        }
        /// <summary>
        /// Get the lowest net index of any voltage in this net
        /// </summary>
        public int NetIndex
        {   get
            {   if (this._voltageSource != null)
                    return this._voltageSource.netIndex_;
                // With no driving source, this is the smallest netIndex_ among the members, or
                // 10000 if the list is empty.
                return this.netIndexMin;
            }
        }


        /// <summary>
        /// Returns true if this net either is being driven by a voltage source or
        /// if this net has a pullup/pulldown resistor to cause a voltage division
        /// </summary>
        public bool hasAVoltageSource
        {   get
            {   if (this._voltageSource != null)
                    return true;
                // -100.0 is the value computeNodeState stores when the net has neither a pull-up
                // nor a pull-down.
                return !(this.myVoltageDividerVoltage == -100.0);
            }
        }

        public List<OpenBELNONORVoltage> Nets
        {
            get { return this.netList; }
        }

        public void propogate()
        {
            foreach (OpenBELNONORVoltage v in this.netList)
                v.IOpenBELNONORVoltage_notifyChanged();
        }

        public double PreviousVoltage()
        {   if (this._voltageSource == null)
                return this.myVoltageDividerVoltage;
            return this._voltageSource.PreviousVoltage;
        }

        public double Voltage()
        {   if (this._voltageSource == null)
                return this.myVoltageDividerVoltage;
            return this._voltageSource.Voltage;
        }

        public OpenBELNONORVoltage VoltageSourceNet
        {
            get { return this._voltageSource; }
        }

        public interfaces.IopenBELNONORInterface VoltageSourceComponent
        {
            get { return this._voltageSourceComponent; }
        }

        public void computeNodeState()
        {
            double pullup   = 0.0;
            double pulldown = 0.0;
            bool multisource = false;

            _voltageSource = null;

            this.netIndexMin = 10000;
            foreach (OpenBELNONORVoltage v in this.netList)
            {   this.netIndexMin = System.Math.Min(this.netIndexMin, v.netIndex_);

                OpenBELNONORVoltage voltageSource = v.VoltageSourceNet;

                // Each member's flag is cleared before the multisource marking below, which runs
                // after the loop so that a later member's reset cannot erase it.
                v.RuntimeFlags = 0;

                if (voltageSource != null)
                {   if ((this._voltageSource != null) && (voltageSource != this._voltageSource))
                        multisource = true;

                    // When several members have a source, the last one seen becomes the net's
                    // source.
                    this._voltageSource = voltageSource;
                    this._voltageSourceComponent = v.VoltageSourceComponent;
                }

                // -1.0 means no resistor. Conductances (1/r) add up, and their sum is inverted
                // below to get the parallel resistance.
                double r = v.myPullupResistance;
                if (r != -1.0)
                    pullup += 1.0 / r;
                r = v.myPullDownResistance;
                if (r != -1.0)
                    pulldown += 1.0 / r;
            }
            if (pullup != 0.0)
                pullup = 1.0 / pullup;

            if (pulldown != 0.0)
                pulldown = 1.0 / pulldown;

            // The divider is normalised so that a pull-up alone gives 1.0 and a pull-down alone
            // gives 0.0. For example, a 10k pull-up with a 30k pull-down gives 30/(10+30) = 0.75.
            if ((pullup == 0.0) && (pulldown == 0.0))
                myVoltageDividerVoltage = -100.0;
            else if (pullup == 0.0)
                myVoltageDividerVoltage = 0.0;
            else if (pulldown == 0.0)
                myVoltageDividerVoltage = 1.0;
            else
                myVoltageDividerVoltage = pulldown / (pullup + pulldown);

            // Every distinct driving node is flagged with RuntimeFlags = 1 when two different
            // sources drive one net.
            if (multisource)
            {   foreach (OpenBELNONORVoltage v in this.netList)
                {   OpenBELNONORVoltage vs = v.VoltageSourceNet;
                    if (vs != null)
                        vs.RuntimeFlags = 1;
                }
            }
        }
    }
}
