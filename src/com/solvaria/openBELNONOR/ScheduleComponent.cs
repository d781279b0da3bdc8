namespace com.solvaria.openBELNONOR
{
    using com.solvaria.interfaces;

    /// <summary>
    /// Member for the schedular
    /// </summary>
    internal class ScheduleComponent
    {
        /// <summary>
        /// Per-component scheduler record: dependency flags, timing since the last change and the
        /// reusable step info.
        /// </summary>
        public IOpenBELNONORVoltage[] dependencyRoot;
        public int count;

        // The component
        public IopenBELNONORInterface component;

        // If this component needs another one to be run before itself this list manages it
        public bool[] dependencies;
        public bool dependenciesComputed;

        // Elapsed time since change
        public double timeElapsedSinceChange;
        public double timeRemainingUntilChange;

        public OpenBELNONORStepInfoImpl stepInfo;

        public int visits;

        public ScheduleComponent(int maxComponents)
        {
            // One flag per possible component plus one, so an index equal to maxComponents is in
            // range.
            dependencies = new bool[maxComponents + 1];
            stepInfo = new OpenBELNONORStepInfoImpl();
        }
        /// <summary>
        /// Clean up resources used by this member
        /// </summary>
        public void Dispose()
        {
            
            dependencyRoot= null;
            component    = null;
            stepInfo      = null;
        }

        // Is this component a micro
        public bool isMicro
        {
            // Reads through component, so these throw after Dispose has cleared it.
            get { return component.Micro; }
        }

        // Is this component a microm-dual
        public bool IsDualMicro
        {
            get { return component.DualMicro; }
        }

        // Call the step and record how much the step was shortened by
        // The MicroSteps I should not record how much the time was changed
        public OpenBELNONORStepInfoImpl stepMicro(double timeStep)
        {
            stepInfo.ForecastTimeStep = timeStep;
            stepInfo.MicroStep = true;

            component.step(timeStep, stepInfo);

            stepInfo.MicroStep = false;

            return stepInfo;
        }

        public double stepComponent(double timeStep)
        {
            // Uses the same stepInfo as stepMicro, so any fields it left set remain visible here.
            return component.step(timeStep, stepInfo);
        }

    }
}
