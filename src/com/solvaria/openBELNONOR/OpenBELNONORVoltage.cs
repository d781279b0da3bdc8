/*
 * Models one voltage node in a circuit simulation: a point that components drive as a voltage
 * source, read as sinks, or bias with pull-up and pull-down resistors. Nodes are joined to each
 * other in both directions, and each node keeps a VoltageNet built from every node it can reach,
 * so once joined, most reads and writes go to the shared net rather than to the node's own fields.
 * A value of -100 means nothing drives the node, and -1 marks a resistor that is not registered. A
 * voltage change records the previous value and then either propagates through the net or tells
 * the change listener and asks the scheduler to notify each registered sink. The node also holds a
 * one-shot protocol data buffer, PWM state, named controllers and listeners for TLC action
 * requests.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.openBELNONOR
{
    /// <summary>
    /// Explicit interface members forward to private or public methods with the
    /// IOpenBELNONORVoltage_ prefix, so the class and the interface share one code path.
    /// </summary>
    class OpenBELNONORVoltage : IOpenBELNONORVoltage
    {
        private const int FLAG_SHORT_CIRCUIT = 1;
        /// <summary>
        /// Pins attached to this node, keyed by pin key; addPin ignores a key that is already
        /// present.
        /// </summary>
        Dictionary<string, IOpenBELNONORPin> myPins = new Dictionary<string, IOpenBELNONORPin>();
        /// <summary>
        /// Direct neighbours only; the whole net is found by walking these links from node to node,
        /// and makeJoin always adds a link on both sides.
        /// </summary>
        List<OpenBELNONORVoltage> myJoins = new List<OpenBELNONORVoltage>();

        /// <summary>
        /// Own stored value, starting at -100 (undriven); it is only what Voltage returns while
        /// this node has its own source.
        /// </summary>
        private double myVoltage;
        //Voltage cache of the currently registered register voltage source
        private double myRegisterVoltageSourceVoltage;
        /// <summary>
        /// Shared net state for all nodes reachable through joins; it is null when the node has no
        /// joins, and then the node's own fields answer every query.
        /// </summary>
        private VoltageNet myNet;
        private object myDataSource;
        /// <summary>
        /// The single registered source component; registering a different one replaces it and
        /// raises the short-circuit flag.
        /// </summary>
        internal IopenBELNONORInterface myVoltageSource;
        private object myVoltageDataSource;
        private List<IopenBELNONORInterface> myVoltageSinks;
        /// <summary>
        /// Maps each sink component to the data object given at registration, or to the component
        /// itself when none was given.
        /// </summary>
        private Dictionary<IopenBELNONORInterface, object> myTypedSinks;
        private Dictionary<string, object> _controllers;
        /// <summary>
        /// -1 means no pull-up; otherwise it is used with the pull-down to form a divider in
        /// Voltage.
        /// </summary>
        internal double myPullupResistance;
        internal double myPullDownResistance;
        /// <summary>
        /// Scheduler time of the last notification, compared with the current time by the edge
        /// properties.
        /// </summary>
        private double myChangedAtTime;
        private double myPreviousVoltage;
        private double myRisingEdge;
        private string myName;
        private string myType;
        private string myKey;
        private OpenBELNONORSchedular scheduler;
        private IOpenBELNONORVoltageChangeListener changelistener;
        private IopenBELNONORSourceSinkRegistrationListener registrationListener;
        private bool locked_;
        private bool PWM_;
        /// <summary>
        /// Set only by RegisterAsFixedVoltageSource; a later voltage change or source removal on a
        /// fixed node raises the short-circuit flag.
        /// </summary>
        private bool fixed_;
        private double PWM_Value;
        private bool PWM_ValueSet;

        /// <summary>
        /// Shared across all instances; each constructor takes the next number, and resetAutoInc
        /// restarts the count at zero.
        /// </summary>
        internal static int globalUniqueKeyId;
        private string myTag;

        public int netIndex_;

        private int myRuntimeFlags;
        private int id_;

        private IopenBELNONORInterface _changeMaker;
        private bool _digitalWrite;
        private int address;
        private string protocol;
        private byte[] data;

        /// <summary>
        /// Takes the current counter value as the id and then builds the key and name from the
        /// incremented value, so with the counter at 0 the id is 0 and the key is "v.1". The node
        /// starts undriven (-100) with no pull resistors (-1 each).
        /// </summary>
        public OpenBELNONORVoltage(OpenBELNONORSchedular scheduler)
        {
            this.scheduler = scheduler;
            id_ = globalUniqueKeyId;
            globalUniqueKeyId = globalUniqueKeyId + 1;
            myKey = "v." + BELNONORConverter.ToString(globalUniqueKeyId);
	        // The name uses the same number as the key, so each node is
	        // named with its own number.
	        myName = "V" + BELNONORConverter.ToString(globalUniqueKeyId);
            myVoltage = -100;
            myPullupResistance = -1;
            myPullDownResistance = -1;
            myVoltageSinks = new List<IopenBELNONORInterface>();
            myTypedSinks = new Dictionary<IopenBELNONORInterface, object>();
        }

        /// <summary>
        /// Reports the net's index while a net exists; the setter stores only the local value,
        /// which is used again once the node leaves its net.
        /// </summary>
        public int NetIndex
        {
            get
            {
                lock (this)
                {
                    if (myNet != null)
                    {
                        return myNet.NetIndex;
                    }

                    return netIndex_;
                }
            }
            set
            {
                netIndex_ = value;
            }
        }

        /// <summary>
        /// Restarts numbering, so nodes built afterwards reuse ids, keys and names that earlier
        /// nodes already have.
        /// </summary>
        public static void resetAutoInc()
        {
            globalUniqueKeyId = 0;
        }


        /// <summary>
        /// Builds a NET element that wraps each pin's own net list text. The name attribute comes
        /// from the last pin with a non-null NetName, and the id drops the first character of the
        /// name, so "V7" gives id "7".
        /// </summary>
        public string NetList
        {
            get
            {
                string annotation = "";
                string netList = "";
                foreach (OpenBELNONORPin p in myPins.Values)
                {
                    netList += "\t\t" + p.NetList;
                    if (p.NetName != null)
                    {
                        annotation = p.NetName;
                    }
                }

                netList = "\t<NET name=\"" + annotation + "\" id=\"" + myName.Substring(1) + "\" >\r\n" + netList + "\t</NET>\r\n";
                return netList;
            }
        }

        /// <summary>
        /// Holds one listener only; a new registration replaces the previous one.
        /// </summary>
        public void RegisterAsVoltageListener(IOpenBELNONORVoltageChangeListener listener)
        {
            changelistener = listener;
        }

        /// <summary>
        /// Clears the listener only when the caller passes the one currently held, so an older
        /// listener cannot remove a newer one.
        /// </summary>
        public void UnRegisterAsVoltageListener(IOpenBELNONORVoltageChangeListener listener)
        {
            if (changelistener == listener)
            {
                changelistener = null;
            }
        }

        public string Name()
        {
            return myName;
        }

        /// <summary>
        /// Inside a net, the answer is the component of the net's source node; otherwise it is this
        /// node's own source.
        /// </summary>
        private IopenBELNONORInterface IOpenBELNONORVoltage_getVoltageSource(int index)
        {
            lock (this)
            {
                if (myNet != null)
                {
                    return myNet.VoltageSourceNet.VoltageSourceComponent;
                }
                return myVoltageSource;
            }
        }

        /// <summary>
        /// The component that last caused a join or break, taken from the net when there is one;
        /// EventId falls back to it when no source is registered.
        /// </summary>
        private IopenBELNONORInterface GetChangeMaker()
        {
            lock (this)
            {
                if (myNet != null)
                {
                    return myNet.ChangeMaker;
                }
                else
                {
                    return _changeMaker;
                }
            }
        }
        IopenBELNONORInterface IOpenBELNONORVoltage.getVoltageSource(int index)
        {
            return IOpenBELNONORVoltage_getVoltageSource(index);
        }

        /// <summary>
        /// Gives this node when it holds a source and null otherwise, so a net can find which of
        /// its members supplies the voltage.
        /// </summary>
        public OpenBELNONORVoltage VoltageSourceNet
        {
            get
            {
                if (myVoltageSource != null)
                {
                    return this;
                }

                return null;
            }
        }

        public IopenBELNONORInterface VoltageSourceComponent
        {
            get { return myVoltageSource; }
        }

        /// <summary>
        /// Counts pull resistors as a source: an unjoined node reports true if it has a source
        /// component or either resistor, and false only when both resistors are -1 and no source is
        /// set.
        /// </summary>
        public bool IOpenBELNONORVoltage_hasAVoltageSource()
        {
            lock (this)
            {
                if (myNet != null)
                {
                    return myNet.hasAVoltageSource;
                }
                else
                {
                    if (myVoltageSource != null) return true;

                    if (myPullupResistance == -1 && myPullDownResistance == -1) return false;

                    return true;
                }
            }
        }
        bool IOpenBELNONORVoltage.hasAVoltageSource()
        {
            return IOpenBELNONORVoltage_hasAVoltageSource();
        }

        public IopenBELNONORInterface IOpenBELNONORVoltage_getVoltageSource()
        {
            lock (this)
            {
                if (myNet != null)
                {
                    return myNet.VoltageSourceComponent;
                }
                else
                {
                    if (myVoltageSource != null)
                    {
                        return myVoltageSource;
                    }
                }

                return null;
            }
        }
        IopenBELNONORInterface IOpenBELNONORVoltage.getVoltageSource()
        {
            return IOpenBELNONORVoltage_getVoltageSource();
        }

        /// <summary>
        /// Membership is checked by reference against the sink list and is false once Dispose has
        /// cleared the list.
        /// </summary>
        private bool IOpenBELNONORVoltage_isARegisteredVoltageSink(IopenBELNONORInterface IsMe)
        {
            if (myVoltageSinks == null) { return false; }
            return (myVoltageSinks.Contains(IsMe));
        }        
        bool IOpenBELNONORVoltage.isARegisteredVoltageSink(IopenBELNONORInterface IsMe)
        {
            return IOpenBELNONORVoltage_isARegisteredVoltageSink(IsMe);
        }

        /// <summary>
        /// Compares only with this node's own source, not with the source of the net.
        /// </summary>
        private bool IOpenBELNONORVoltage_isARegisteredVoltageSource(IopenBELNONORInterface IsMe)
        {
            return ((myVoltageSource) == (IsMe));
        }
        bool IOpenBELNONORVoltage.isARegisteredVoltageSource(IopenBELNONORInterface IsMe)
        {
            return IOpenBELNONORVoltage_isARegisteredVoltageSource(IsMe);
        }

        /// <summary>
        /// Uses 0.5 as the logic threshold, so the undriven value -100 reads as low, never high.
        /// </summary>
        public bool IOpenBELNONORVoltage_isHigh()
        {
            return (Voltage >= 0.5);
        }
        bool IOpenBELNONORVoltage.isHigh()
        {
            return IOpenBELNONORVoltage_isHigh();
        }

        public bool IOpenBELNONORVoltage_isLow()
        {
            return (Voltage < 0.5);
        }
        bool IOpenBELNONORVoltage.isLow()
        {
            return IOpenBELNONORVoltage_isLow();
        }

        public int getVoltageSourceCount
        {
            get
            {
                if (IOpenBELNONORVoltage_getVoltageSource() == null)
                {
                    return 1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Returns -1 when no pull-up is registered.
        /// </summary>
        public double getPullup
        {
            get { return this.myPullupResistance; }
        }

        public double getPullDown
        {
            get { return this.myPullDownResistance; }
        }

        /// <summary>
        /// Writing the value already stored returns at once, so no listener or sink hears about a
        /// repeated write. Otherwise the old value becomes the previous voltage used for edge
        /// detection, and the change is either propagated through the net or announced directly
        /// from this node.
        /// </summary>
        internal void setVoltage(double Value)
        {
            if (Value == myVoltage) return;
            myPreviousVoltage = myVoltage;

            myVoltage = Value;

            // A fixed source must not be overwritten, so any change to a fixed node that has a
            // source raises the short-circuit flag and, through RuntimeFlags, the scheduler's
            // runtime notification.
            if(fixed_ && myVoltageSource != null)
            {
                RuntimeFlags |= FLAG_SHORT_CIRCUIT;
            }
            
            lock(this)
            {
                if (myNet != null)
                    this.myNet.propogate();
                else
                    IOpenBELNONORVoltage_notifyChanged();
            }
        }

        /// <summary>
        /// Stamps the change with the scheduler's current time, which the edge properties later
        /// compare against, then tells the single change listener before the sinks.
        /// </summary>
        internal void IOpenBELNONORVoltage_notifyChanged()
        {
            myChangedAtTime = scheduler.CurrentTime;

            if (changelistener != null) changelistener.notifyVoltageChanged(this);

            // There was a ConcurrentModificationException here where another thread removed a source after 
            // and enumeration had begun. We need to protect the sinks collection from this as processing this
            // notification will disturb the UI
            List<IopenBELNONORInterface> tempSinks = new List<IopenBELNONORInterface>();
            foreach (IopenBELNONORInterface i in myVoltageSinks)
            {
                tempSinks.Add(i);
            }

            // Only component ids are passed on; the scheduler decides when each sink component
            // actually runs.
            foreach (IopenBELNONORInterface i in tempSinks)
            {
                scheduler.NotifyComponent(i.ComponentId);
            }
        }
        void IOpenBELNONORVoltage.notifyChanged()
        {
            IOpenBELNONORVoltage_notifyChanged();
        }

        /// <summary>
        /// Returns the live dictionary, not a copy; use getPins for a snapshot.
        /// </summary>
        public Dictionary<string, IOpenBELNONORPin> Pins
        {
            get
            {
                return myPins;
            }
        }

        /// <summary>
        /// The cast means only OpenBELNONORPin instances can be added; a pin whose key is already
        /// present is ignored.
        /// </summary>
        private void IOpenBELNONORVoltage_addPin(IOpenBELNONORPin p)
        {
            OpenBELNONORPin pin = (OpenBELNONORPin)p;
            if (!myPins.ContainsKey(pin.Key))
            {
                myPins.Add(pin.Key, pin);
            }
        }
        void IOpenBELNONORVoltage.addPin(IOpenBELNONORPin p)
        {
            IOpenBELNONORVoltage_addPin(p);
        }

        /// <summary>
        /// Keys are appended with no separator between them, inside braces with CRLF line breaks.
        /// </summary>
        public string PinMembershipInfo()
        {
            string info = "{\r\n";
            foreach (OpenBELNONORPin p in myPins.Values)
            {
                info += p.Key;
            }

            info += "}\r\n";
            return info;
        }

        /// <summary>
        /// Lists the ID property of the source first and then of each sink, separated by commas;
        /// for example a source "R1" and sinks "U2" and "U3" give "R1,U2,U3".
        /// </summary>
        public string IdMembershipInfo()
        {
            string info = "";
            if (myVoltageSource != null)
            {
                info = ((IDXComponentCallback)myVoltageSource.BELNONORComponent).getPropertyValue("ID");
            }

            if (myVoltageSinks != null && myVoltageSinks.Count > 0)
            {
                foreach (IopenBELNONORInterface i in myVoltageSinks)
                {
                    if (info != "") info += ",";

                    info += ((IDXComponentCallback)i.BELNONORComponent).getPropertyValue("ID");
                }
            }

            return info;
        }

        /// <summary>
        /// Like IdMembershipInfo but uses component names and marks the source as S[name].
        /// </summary>
        public string NetMembershipInfo()
        {
            string info = "";
            if (myVoltageSource != null)
            {
                info = info + "S[" + ((IDXComponentCallback)myVoltageSource.BELNONORComponent).name + "]";
            }

            if (myVoltageSinks != null && myVoltageSinks.Count > 0)
            {
                foreach (IopenBELNONORInterface i in myVoltageSinks)
                {
                    if (info != "") info += ",";

                    info += ((IDXComponentCallback)i.BELNONORComponent).name;
                }
            }

            return info;
        }

        /// <summary>
        /// Inside a net the net describes all of its members; otherwise only this node's own source
        /// and sinks are listed.
        /// </summary>
        public string NetMembership()
        {
            if (myNet == null) return NetMembershipInfo();

            return myNet.NetMembership();
        }

        /// <summary>
        /// Builds an identifier of the form ID.pin.value for the component that drove the node. It
        /// is null when the node is undriven, when no source or change maker is known, when the
        /// component's ID is empty, or when none of this node's pins belongs to that component.
        /// </summary>
        public string EventId
        {
            get
            {
                string val = null;
                double voltage = Voltage;
                // if no one is driving it we do not know the value
                if (voltage == -100) return null;

                IopenBELNONORInterface change_maker = VoltageSourceComponent;

                if (change_maker == null)
                {
                    change_maker = GetChangeMaker();
                }

                if (change_maker == null) return null;

                int change_maker_id = change_maker.ComponentId;
                IDXComponentCallback belnonor_comp = (IDXComponentCallback)change_maker.BELNONORComponent;
                // Digital writes report "False" for exactly 0 and "True" for anything else;
                // analogue values are scaled by 100 and truncated, so 3.337 becomes "333".
                if (DigitalWrite)
                {
                    if (voltage == 0)
                    {
                        val = "False";
                    }
                    else
                    {
                        val = "True";
                    }
                }
                else
                {
                    val = ((int)(voltage * 100)).ToString();
                }

                string voltage_id = belnonor_comp.Properties.getNamedProperty("ID").Value;
                if (!string.IsNullOrEmpty(voltage_id) && val != null)
                {
                    // Only the first pin of the driving component counts, so a component with
                    // several pins on this node reports one pin number.
                    foreach (IOpenBELNONORPin p in myPins.Values)
                    {
                        if (p.ComponentId == change_maker_id)
                        {
                            // check if this pin has sent a change to this voltage, 
                            // if so we need the component identifier and the pin number.
                            return voltage_id + "." + p.PinNumber
                             + "." + val;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Indexes the sink list directly; an index outside the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private IopenBELNONORInterface IOpenBELNONORVoltage_getVoltageSink(int SinkId)
        {
            return myVoltageSinks[SinkId];
        }
        IopenBELNONORInterface IOpenBELNONORVoltage.getVoltageSink(int SinkId)
        {
            return IOpenBELNONORVoltage_getVoltageSink(SinkId);
        }

        /// <summary>
        /// Depth-first walk over joins that adds each node once. Because joins go both ways, a
        /// joined node reaches itself through a neighbour and so appears in its own list; a node
        /// with no joins gets an empty list. Any exception during the walk is swallowed, and the
        /// nodes gathered until then are kept.
        /// </summary>
        private void getNetList(List<OpenBELNONORVoltage> nodes)
        {
            try
            {
                foreach (OpenBELNONORVoltage n in myJoins)
                {
                    if (!nodes.Contains(n))
                    {
                        nodes.Add(n);
                        n.getNetList(nodes);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected void addJoin(OpenBELNONORVoltage v)
        {
            if (!myJoins.Contains(v))
            {
                myJoins.Add(v);
            }
        }

        protected void removeJoin(OpenBELNONORVoltage v)
        {
            if (myJoins.Contains(v))
            {
                myJoins.Remove(v);
            }
        }

        /// <summary>
        /// A null change maker keeps the one stored earlier. An empty walk means the node stands
        /// alone, so the net is dropped and reads fall back to the node's own fields; otherwise a
        /// new net is built from every reachable node and propagated at once.
        /// </summary>
        public void computeNet(IopenBELNONORInterface changeMaker)
        {
            if (changeMaker != null)
            {
                _changeMaker = changeMaker;
            }

            List<OpenBELNONORVoltage> nodes = new List<OpenBELNONORVoltage>();
            getNetList(nodes);
            lock (this)
            {
                if (nodes.Count == 0)
                {
                    myNet = null;
                    return;
                }

                myNet = new VoltageNet(nodes, _changeMaker);
                myNet.propogate();
            }
        }

        /// <summary>
        /// Does nothing for a node outside a net; the net object does the work.
        /// </summary>
        public void computeNetNodeState()
        {
            lock (this)
            {
                if (myNet != null)
                {
                    this.myNet.computeNodeState();
                }
            }
        }

        /// <summary>
        /// Asks every reachable node to update its net state and then announces a change from this
        /// node, even if the voltage stayed the same. Pull-resistor and source registration rely on
        /// this to refresh readers.
        /// </summary>
        private void computeNodeState()
        {
            List<OpenBELNONORVoltage> nodes = new List<OpenBELNONORVoltage>();
            getNetList(nodes);
            foreach (OpenBELNONORVoltage n in nodes)
            {
                n.computeNetNodeState();
            }
            IOpenBELNONORVoltage_notifyChanged();
        }

        /// <summary>
        /// Pushes this node's current value into every reachable node as its previous voltage, so
        /// after a join or break all members compare against the same starting level when edges are
        /// read.
        /// </summary>
        public void CapturePrevious()
        {
            double voltage = Voltage;
            myPreviousVoltage = Voltage;
            List<OpenBELNONORVoltage> nodes = new List<OpenBELNONORVoltage>();
            getNetList(nodes);
            foreach (OpenBELNONORVoltage n in nodes)
            {
                n.PreviousVoltage = voltage;
            }
        }

        /// <summary>
        /// Previous values are captured on both nodes before linking, so edges after the join are
        /// measured from the levels each side had when it stood alone. The link is added on both
        /// sides, and then every node reached from this one rebuilds its own net with the same
        /// change maker.
        /// </summary>
        void IOpenBELNONORVoltage.makeJoin(IOpenBELNONORVoltage VoltageNode, IopenBELNONORInterface changeMaker)
        {
            if (VoltageNode == null) return;

            if (changeMaker != null)
            {
                _changeMaker = changeMaker;
            }

            OpenBELNONORVoltage node = (OpenBELNONORVoltage)VoltageNode;
            CapturePrevious();
            node.CapturePrevious();
            node.addJoin(this);
            this.addJoin(node);
            List<OpenBELNONORVoltage> netList = new List<OpenBELNONORVoltage>();
            getNetList(netList);
            foreach (OpenBELNONORVoltage n in netList)
            {
                n.computeNet(changeMaker);
            }
        }

        /// <summary>
        /// The old net is kept before the links are removed, because afterwards this node may no
        /// longer reach its former members. Each member of the old net recomputes its own net,
        /// which may now be smaller or gone, and the old net is propagated one last time.
        /// </summary>
        void IOpenBELNONORVoltage.breakJoin(IOpenBELNONORVoltage VoltageNode, IopenBELNONORInterface changeMaker)
        {
            if (VoltageNode == null) return;

            double voltage = Voltage;
            if (changeMaker != null)
            {
                _changeMaker = changeMaker;
            }

            OpenBELNONORVoltage node = (OpenBELNONORVoltage)VoltageNode;
            CapturePrevious();
            node.CapturePrevious();
            VoltageNet oldNet = myNet;
            node.removeJoin(this);
            this.removeJoin(node);
            if (oldNet != null)
            {
                foreach (OpenBELNONORVoltage n in oldNet.Nets)
                {
                    n.computeNet(changeMaker);
                }
                oldNet.propogate();
            }
        }

        /// <summary>
        /// Stores the resistance, refreshes the net state and then informs the registration
        /// listener; a new call replaces any earlier value.
        /// </summary>
        private void IOpenBELNONORVoltage_registerAsPullDown(double ohms)
        {
            myPullDownResistance = ohms;
            this.computeNodeState();
            if (this.registrationListener != null) registrationListener.notifyChanged(this);
        }
        void IOpenBELNONORVoltage.RegisterAsPullDown(double ohms)
        {
            IOpenBELNONORVoltage_registerAsPullDown(ohms);
        }

        private void IOpenBELNONORVoltage_registerAsPullUp(double ohms)
        {
            myPullupResistance = ohms;
            this.computeNodeState();
            if (this.registrationListener != null) registrationListener.notifyChanged(this);
        }
        void IOpenBELNONORVoltage.RegisterAsPullup(double ohms)
        {
            IOpenBELNONORVoltage_registerAsPullUp(ohms);
        }

        /// <summary>
        /// A sink registered twice is kept once, but the registration listener is told every time.
        /// </summary>
        private void IOpenBELNONORVoltage_RegisterAsVoltageSink(IopenBELNONORInterface RegisterMe)
        {
            if (RegisterMe != null)
            {
                if (myVoltageSinks.Contains(RegisterMe) == false)
                {
                    myVoltageSinks.Add(RegisterMe);
                    myTypedSinks.Add(RegisterMe, RegisterMe);
                }

                if (this.registrationListener != null) registrationListener.notifyChanged(this);
            }
        }
        void IOpenBELNONORVoltage.RegisterAsVoltageSink(IopenBELNONORInterface RegisterMe)
        {
            IOpenBELNONORVoltage_RegisterAsVoltageSink(RegisterMe);
        }

        /// <summary>
        /// Like the interface form, but maps the sink to a separate data object that GetTypedSink
        /// and ContainsSinkType search; a repeated registration keeps the first data object.
        /// </summary>
        public void RegisterAsVoltageSink(IopenBELNONORInterface RegisterMe, object dataSink)
        {
            if (RegisterMe != null)
            {
                if (myVoltageSinks.Contains(RegisterMe) == false)
                {
                    myVoltageSinks.Add(RegisterMe);
                    myTypedSinks.Add(RegisterMe, dataSink);
                }

                if (this.registrationListener != null) registrationListener.notifyChanged(this);
            }
        }

        /// <summary>
        /// Matches on the sink component's class, not on the data object, and returns the data
        /// object of the first match in dictionary order, or null.
        /// </summary>
        public object GetTypedSink(Type type)
        {
            foreach (KeyValuePair<IopenBELNONORInterface, object> pair in myTypedSinks)
            {
                if (ContainsType(pair.Key.GetType(), type))
                {
                    return pair.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Walks only the BaseType chain, so only a class match counts; an interface type never
        /// matches.
        /// </summary>
        private bool ContainsType(Type type, Type matchType)
        {
            if (matchType == type)
            {
                return true;
            }

            if (type.BaseType == null)
            {
                return false;
            }

            return ContainsType(type.BaseType, matchType);
        }

        /// <summary>
        /// Unlike GetTypedSink, this checks the stored data objects' classes rather than the sink
        /// components'.
        /// </summary>
        public bool ContainsSinkType(Type type)
        {
            foreach (object sink in myTypedSinks.Values)
            {
                if (ContainsType(sink.GetType(), type))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The inner unregister already informs the registration listener, so the listener hears
        /// about this removal twice.
        /// </summary>
        public void UnRegisterAsVoltageSink(IopenBELNONORInterface unRegisterMe, object dataSink)
        {
            IOpenBELNONORVoltage_UnRegisterAsVoltageSink(unRegisterMe);
            if (this.registrationListener != null) registrationListener.notifyChanged(this);
        }

        private bool isShortCircuit()
        {
            int sourceSetCount = 0;
            if (SourceSet) sourceSetCount++;

            return sourceSetCount > 1;
        }

        /// <summary>
        /// Keeps the data source object for DataSource() before the normal registration runs.
        /// </summary>
        private void IOpenBELNONORVoltage_RegisterAsVoltageSource(IopenBELNONORInterface RegisterMe, object source, double initialVoltage)
        {
            myDataSource = source;
            IOpenBELNONORVoltage_RegisterAsVoltageSource(RegisterMe, initialVoltage);
        }
        void IOpenBELNONORVoltage.RegisterAsVoltageSource(IopenBELNONORInterface RegisterMe, object source, double initialVoltage)
        {
            IOpenBELNONORVoltage_RegisterAsVoltageSource(RegisterMe, source, initialVoltage);
        }

        /// <summary>
        /// Replacing a different existing source raises the short-circuit flag. The new source then
        /// sets the initial voltage, the net state is refreshed and a change is announced again
        /// even if the voltage set above was unchanged.
        /// </summary>
        private void IOpenBELNONORVoltage_RegisterAsVoltageSource(IopenBELNONORInterface RegisterMe, double initialVoltage)
        {
            if (RegisterMe != null)
            {
                if (myVoltageSource != null)
                {
                    if (myVoltageSource != RegisterMe)
                    {
                        RuntimeFlags |= FLAG_SHORT_CIRCUIT;
                    }
                }

                myVoltageSource = RegisterMe;
                Voltage = initialVoltage;
                computeNodeState();
                IOpenBELNONORVoltage_notifyChanged();
                if (this.registrationListener != null) registrationListener.notifyChanged(this);
            }
        }
        void IOpenBELNONORVoltage.RegisterAsVoltageSource(IopenBELNONORInterface RegisterMe, double initialVoltage)
        {
            IOpenBELNONORVoltage_RegisterAsVoltageSource(RegisterMe, initialVoltage);
        }

        /// <summary>
        /// Logic high is stored as 1 and low as 0, matching the 0.5 threshold used by isHigh.
        /// </summary>
        private void IOpenBELNONORVoltage_setHigh()
        {
            setVoltage(1);
        }
        void IOpenBELNONORVoltage.setHigh()
        {
            IOpenBELNONORVoltage_setHigh();
        }

        private void IOpenBELNONORVoltage_setLow()
        {
            setVoltage(0);
        }
        void IOpenBELNONORVoltage.setLow()
        {
            IOpenBELNONORVoltage_setLow();
        }

        private void IOpenBELNONORVoltage_UnRegisterAsPullDown()
        {
            myPullDownResistance = -1;
            this.computeNodeState();
            if (this.registrationListener != null) registrationListener.notifyChanged(this);
        }
        void IOpenBELNONORVoltage.UnRegisterAsPullDown()
        {
            IOpenBELNONORVoltage_UnRegisterAsPullDown();
        }

        private void IOpenBELNONORVoltage_UnRegisterAsPullup()
        {
            myPullupResistance = -1;
            this.computeNodeState();
            if (this.registrationListener != null) registrationListener.notifyChanged(this);
        }
        void IOpenBELNONORVoltage.UnRegisterAsPullup()
        {
            IOpenBELNONORVoltage_UnRegisterAsPullup();
        }

        private void IOpenBELNONORVoltage_UnRegisterAsVoltageSink(IopenBELNONORInterface UnRegisterMe)
        {
            if (myVoltageSinks.Contains(UnRegisterMe))
            {
                myVoltageSinks.Remove(UnRegisterMe);
                myTypedSinks.Remove(UnRegisterMe);
            }
            if (this.registrationListener != null) registrationListener.notifyChanged(this);
        }
        void IOpenBELNONORVoltage.UnRegisterAsVoltageSink(IopenBELNONORInterface UnRegisterMe)
        {
            IOpenBELNONORVoltage_UnRegisterAsVoltageSink(UnRegisterMe);
        }

        /// <summary>
        /// Looks up the effective source, which inside a net may be another node's component. Only
        /// a matching component is cleared from this node's own fields, yet the net state is
        /// refreshed and the listener told whenever any source exists.
        /// </summary>
        private void IOpenBELNONORVoltage_UnRegisterAsVoltageSource(IopenBELNONORInterface UnRegisterMe)
        {
            IopenBELNONORInterface component = IOpenBELNONORVoltage_getVoltageSource();
            if (component != null)
            {
                if(component == UnRegisterMe)
                {
                    // Removing the source of a fixed node raises the short-circuit flag.
                    if (fixed_)
                    {
                        RuntimeFlags |= FLAG_SHORT_CIRCUIT;
                    }

                    myVoltageSource = null;
                    myDataSource = null;
                }

                computeNodeState();
                if (this.registrationListener != null) registrationListener.notifyChanged(this);
            }
        }
        void IOpenBELNONORVoltage.UnRegisterAsVoltageSource(IopenBELNONORInterface UnRegisterMe)
        {
            IOpenBELNONORVoltage_UnRegisterAsVoltageSource(UnRegisterMe);
        }

        /// <summary>
        /// Shows the name, the stored value and whether the node lacks a source, for example "V3 1
        /// - False".
        /// </summary>
        override public String ToString()
        {
            return myName + " " + BELNONORConverter.ToString(myVoltage) + " - " + BELNONORConverter.ToString(myVoltageSource == null);
        }

        public void registerSampleSource(IOpenBELNONORVoltageSampleListener source)
        {
        }

        public void unregisterSampleSource(IOpenBELNONORVoltageSampleListener source)
        {
        }

        /// <summary>
        /// Holds one registration listener; unregistering clears it whatever listener is passed.
        /// </summary>
        public void RegisterAsSourceSinkListener(IopenBELNONORSourceSinkRegistrationListener listener)
        {
            registrationListener = listener;
        }

        public void UnRegisterAsSourceSinkListener(IopenBELNONORSourceSinkRegistrationListener listener)
        {
            registrationListener = null;
        }

        /// <summary>
        /// Inside a net the net's digital-write flag applies instead of this node's own flag.
        /// </summary>
        public bool DigitalWrite
        {
            get
            {
                if (myNet != null)
                {
                    return myNet.DigitalWrite;
                }

                return _digitalWrite;
            }
        }
        
        /// <summary>
        /// Setting marks the node, and its net if any, as digitally written, so EventId reports
        /// True or False instead of a scaled number.
        /// </summary>
        public bool BooleanVoltage
        {
            get
            {
                return Voltage >= 0.5;
            }
            set
            {               
                _digitalWrite = true;
                if (myNet != null) 
                {
                    myNet.DigitalWrite = true;
                }

                if (value)
                {
                    setVoltage(1);
                }
                else
                {
                    setVoltage(0);
                }
            }
        }

        /// <summary>
        /// True only during the scheduler step in which the node last changed, when the value fell
        /// by more than 0.1 and neither the value nor the previous value is the undriven -100; for
        /// example 1 to 0 counts but 1 to 0.95 does not. A change stamped at time 0 never counts.
        /// </summary>
        public bool FallingEdge
        {
            get
            {
                double p = 0;
                if (myChangedAtTime != 0 && myChangedAtTime == scheduler.CurrentTime)
                {
                    p = Voltage;
                    if ((p < PreviousVoltage - 0.1) && (p != -100) && PreviousVoltage != -100)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Mirror of FallingEdge: a rise of more than 0.1 in the current step, for example 0 to 1,
        /// with neither value undriven.
        /// </summary>
        public bool RisingEdge
        {
            get
            {
                double n = 0;
                if ((myChangedAtTime != 0) && (myChangedAtTime == scheduler.CurrentTime))
                {
                    n = Voltage;
                    if ((n > PreviousVoltage + 0.1) && (n != -100) && PreviousVoltage != -100)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public IopenVBBRTI RTI
        {
            get
            {
                return null;
            }
        }

        public int SinkCount
        {
            get { return myVoltageSinks.Count; }
        }

        public bool SourceSet
        {
            get
            {
                return myVoltageSource != null;
            }
        }

        public IOpenBELNONORVoltage SuperNode
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Each assignment puts the new value in front of the old list; setting "a" and then "b"
        /// gives "b,a,".
        /// </summary>
        public string Type
        {
            get
            {
                return myType;
            }
            set
            {
                myType = value + "," + myType;
            }
        }

        /// <summary>
        /// A node with its own source answers from its own field without locking; otherwise the net
        /// answers, and an unjoined node with no source reports -100.
        /// </summary>
        public double PreviousVoltage
        {
            get
            {

                if (myVoltageSource != null)
                {
                    return (myPreviousVoltage);
                }

                lock (this)
                {
                    if (myNet != null)
                    {
                        return myNet.PreviousVoltage();
                    }
                }

                return -100;
            }
            set
            {
                myPreviousVoltage = value;
            }
        }

        /// <summary>
        /// Order decides the result: an own source wins, then the net, then the pull resistors.
        /// With no resistors the node is undriven (-100); a pull-down alone gives 0 and a pull-up
        /// alone gives 1.
        /// </summary>
        public double Voltage
        {
            get
            {
                // the voltage is always correct for a net value
                if (myVoltageSource != null)
                {
                    return myVoltage;
                }

                lock (this)
                {
                    if (myNet != null)
                    {
                        return myNet.Voltage();
                    }
                }

                if (myPullupResistance == -1 && myPullDownResistance == -1)
                {
                    return -100;
                }

                if (myPullupResistance == -1)
                {
                    return 0;
                }

                if (myPullDownResistance == -1)
                {
                    return 1;
                }

                // Both resistors form a divider; for example a 10000 pull-up and 10000 pull-down
                // give 10000 / 20000 = 0.5, and a 30000 pull-down gives 0.75.
                return myPullDownResistance / (myPullupResistance + myPullDownResistance);
            }
            set
            {
                setVoltage(value);
            }
        }

        public bool PeripheralLocked
        {
            set
            {
                locked_ = value;
            }
            get
            {
                return locked_;
            }
        }

        public object DataSource()
        {
            return myDataSource;
        }

        public int getAddress()
        {
            return address;
        }

        /// <summary>
        /// One-shot read: returns the buffer and clears the protocol, address (to -1) and data, so
        /// dataAvailable is false until the next write.
        /// </summary>
        public byte[] getData()
        {
            lock (this)
            {
                byte[] _data = this.data;
                protocol = null;
                address = -1;
                data = null;
                return _data;
            }
        }

        public string getProtocol()
        {
            return this.protocol;
        }

        /// <summary>
        /// Copies len bytes starting at startPos into a new buffer, for example startPos 2 and len
        /// 3 copy data[2] to data[4]. It then notifies the listener and sinks while holding the
        /// lock, and a later write replaces unread data.
        /// </summary>
        public void write(string protocol, int address, byte[] data, int startPos, int len)
        {
            lock (this)
            {
                this.address = address;
                this.protocol = protocol;
                this.data = new byte[len];
                Array.Copy(data, startPos, this.data, 0, len);
                IOpenBELNONORVoltage_notifyChanged();
            }
        }

        public bool dataAvailable()
        {
            lock (this)
            {
                return data != null;
            }
        }

        public void RegisterAsPWMVoltageSink(IopenBELNONORInterface registerMe)
        {
            IOpenBELNONORVoltage_RegisterAsVoltageSink(registerMe);
        }

        /// <summary>
        /// Marks the node as PWM and stores the initial value for VoltagePWM before the normal
        /// source registration runs.
        /// </summary>
        public void RegisterAsPWMVoltageSource(IopenBELNONORInterface registerMe, double initialVoltage)
        {
            PWM_ = true;
            PWM_Value = initialVoltage;
            IOpenBELNONORVoltage_RegisterAsVoltageSource(registerMe, initialVoltage);
        }

        /// <summary>
        /// While PWM is set the stored PWM value is returned in place of the node's voltage.
        /// </summary>
        public double VoltagePWM
        {
            set
            {
                PWM_Value = value;
            }
            get
            {
                if (PWM_)
                {
                    return PWM_Value;
                }
                return Voltage;
            }
        }

        public bool IsPWM
        {
            get { return PWM_; }
            set
            {
                PWM_ = value;
            }
        }

        public string Key
        {
            get { return myKey; }
        }


        /// <returns>copy of pin list</returns>
        public List<IOpenBELNONORPin> getPins()
        {
            List<IOpenBELNONORPin> pins = new List<IOpenBELNONORPin>();
            foreach (IOpenBELNONORPin p in myPins.Values)
            {
                pins.Add(p);
            }

            return pins;
        }

        /// <summary>
        /// Inside a net it gathers the pins of every node in the net; outside a net only this
        /// node's pins are returned.
        /// </summary>
        public List<IOpenBELNONORPin> getNetPins()
        {
            List<IOpenBELNONORPin> pins = new List<IOpenBELNONORPin>();

            lock (this)
            {
                if (myNet != null)
                {
                    foreach (OpenBELNONORVoltage v in myNet.Nets)
                    {
                        foreach (IOpenBELNONORPin p in ((IOpenBELNONORVoltage)v).getPins())
                        {
                            pins.Add(p);
                        }
                    }
                }
                else
                {
                    foreach (IOpenBELNONORPin p in myPins.Values)
                    {
                        pins.Add(p);
                    }
                }
            }

            return pins;
        }

        /// <summary>
        /// Any nonzero value raises the scheduler's runtime notification; setting 0 clears only
        /// this node's flags.
        /// </summary>
        public int RuntimeFlags
        {
            get
            {
                return myRuntimeFlags;
            }
            set
            {
                myRuntimeFlags = value;

                if (value != 0)
                {
                    scheduler.RuntimeNotification = true;
                }
            }
        }

        /// <summary>
        /// Unlike normal registration, replacing a source raises the flag only if both the
        /// component and the voltage differ. The fixed mark is set last, so the initial voltage
        /// written here does not itself raise the flag in setVoltage.
        /// </summary>
        public void RegisterAsFixedVoltageSource(IopenBELNONORInterface RegisterMe, double initialVoltage)
        {
            if (RegisterMe != null)
            {
                if (myVoltageSource != null)
                {
                    if (initialVoltage != Voltage && myVoltageSource != RegisterMe)
                    {
                        RuntimeFlags |= FLAG_SHORT_CIRCUIT;
                    }
                }

                myVoltageSource = RegisterMe;
                Voltage = initialVoltage;
                computeNodeState();
                IOpenBELNONORVoltage_notifyChanged();
                if (this.registrationListener != null) registrationListener.notifyChanged(this);
                fixed_ = true;
            }
        }

        /// <summary>
        /// Clears the runtime flags of every node reachable from this one, short-circuit included,
        /// before the join is broken through the interface method. An unjoined node reaches no
        /// nodes, so its own flags stay as they are.
        /// </summary>
        public void breakJoin(IOpenBELNONORVoltage voltageNode, IopenBELNONORInterface changeMaker, bool clearRuntimeFlags)
        {
            List<OpenBELNONORVoltage> netList = new List<OpenBELNONORVoltage>();
            getNetList(netList);
            foreach (OpenBELNONORVoltage n in netList)
            {
                n.RuntimeFlags = 0;
            }

            ((IOpenBELNONORVoltage)this).breakJoin(voltageNode, changeMaker);
        }

        public int Id
        {
            get { return id_; }
        }

        /// <summary>
        /// The first controller registered under a name is kept, and later ones with the same name
        /// are ignored.
        /// </summary>
        public void RegisterController(string name, object controller)
        {
            if (_controllers == null)
            {
                _controllers = new Dictionary<string, object>();
            }

            if(!_controllers.ContainsKey(name))
            {
                _controllers.Add(name, controller);
            }
        }

        public object GetController(string name)
        {
            object controller;
            if (_controllers != null && _controllers.TryGetValue(name, out controller))
            {
                return controller;
            }

            return null;
        }

        /// <summary>
        /// Drops listeners, the scheduler and all collections. Most members that use them,
        /// including any later notification, would then fail, so the node should not be used after
        /// this call.
        /// </summary>
        public void Dispose()
        {
            scheduler = null;
            changelistener = null;
            registrationListener = null;

            if (myPins != null) myPins.Clear();
            if (myJoins != null) myJoins.Clear();
            if (myVoltageSource != null) myVoltageSource = null;
            if (myVoltageSinks != null) myVoltageSinks.Clear();
            if (myTypedSinks != null) myTypedSinks.Clear();
            if (_controllers != null) _controllers.Clear();

            myPins = null;
            myJoins = null;
            myVoltageSource = null;
            myVoltageSinks = null;
            myTypedSinks = null;
            _controllers = null;
        }

        private List<IopenVBBTLCActionListener> _tlcListeners;
        /// <summary>
        /// Listeners are not checked for duplicates, so one registered twice receives each request
        /// twice.
        /// </summary>
        public void RegisterAsTLCActionListener(IopenVBBTLCActionListener listener)
        {
            if (_tlcListeners == null)
            {
                _tlcListeners = new List<IopenVBBTLCActionListener>();
            }

            _tlcListeners.Add(listener);
        }

        /// <summary>
        /// Passes this node and the message to each listener in registration order; with no
        /// listeners nothing happens.
        /// </summary>
        public void SendTLCRequest(string message)
        {
            if (_tlcListeners != null)
            {
                foreach (IopenVBBTLCActionListener listener in _tlcListeners)
                {
                    listener.RequestTLCAction(this, message);
                }
            }
        }
    }
}
