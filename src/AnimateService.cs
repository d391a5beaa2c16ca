/*
 * Drives time-step animation for result files. Owner views register their time axes, and the
 * service rebuilds the shared step list whenever the set of axes changes. Moving to a step builds
 * an AnimateInfo, which TimeStepMoved handlers use to get per-file interpolation weights.
 * OnUpdateAxes or OnApplyAxesChange must report a change before OnStepMoved can succeed, since
 * steps are only counted through them. State changes are broadcast separately, and Stop resets the
 * current step to zero.
 */
using System;
using System.Collections.Generic;
using LANNOLOR.ResultPresenter.ResultDataService.Interface;
using LANNOLOR.Services;

namespace LANNOLOR.ResultPresenter.ResultTocControl.Interface
{
    /// <summary>
    /// Snapshot handed to step listeners; StepNo1 is the 1-based step, and 0 means no step, which
    /// is what Stop sets.
    /// </summary>
    [Serializable]
    public class AnimateInfo
    {
        public AnimationTimeAxes Axes;
        /// <summary>
        /// Starts false in OnStepMoved; because the field is public, a TimeStepMoved handler can
        /// set it, and that value becomes OnStepMoved's result.
        /// </summary>
        public bool Succeeded;
        public int StepNo1;

        public AnimateInfo(int stepNo1,AnimationTimeAxes axes, bool succeeded=false)
        {
            StepNo1 = stepNo1;
            Axes = axes;
            Succeeded = succeeded;
        }

        /// <summary>
        /// Returns a map from the given file's surrounding time stamps to interpolation weights at
        /// this step's time; null when the step is out of range or the file has no data in the
        /// step's merged span.
        /// </summary>
        public IDictionary<DateTime, double> GetCurrentStepTime( string file)
        {
            return Axes.GetStepNums(file, StepNo1);
        }
    }

    public class AnimateService
    {
        private readonly AnimationTimeAxes _animationAxes;
        public event EventHandler<EventArgs<AnimateState>> AnimationStateChanged;
        public event EventHandler<EventArgs<AnimateInfo>> TimeStepMoved;
        public event EventHandler<EventArgs<AnimationTimeAxes>> AnimationAxesChanged;
        private static AnimateService _instance;

        public IList<string> AnimatedFiles
        {
            get { return _animationAxes.AnimatedFiles; }
        }

        public int StepsCount { get; private set; }

        public AnimateState AnimationState { get; private set; }
        public AnimateInfo CurrentAnimateInfo { get; private set; }
        public bool IsAnimated
        {
            // A stopped animation holds step 0, so it reads as not animated even though
            // CurrentAnimateInfo is set.
            get { return CurrentAnimateInfo != null && CurrentAnimateInfo.StepNo1 > 0; }
        }

        /// <summary>
        /// Created on first access; the public constructor still allows separate instances that do
        /// not share this one's axes.
        /// </summary>
        public static AnimateService Instance
        {
            get { return _instance ?? (_instance = new AnimateService()); }
        }

        public AnimateService()
        {
            AnimationState = AnimateState.None;
            _animationAxes = new AnimationTimeAxes();
        }

        /// <summary>
        /// Files this view no longer lists lose the view as a sharer, and files left with no view
        /// are dropped.
        /// </summary>
        public void OnUpdateAxes(IDictionary<string,TsTimeAxis> tsAxes, int ownerView)
        {
            if(_animationAxes.UpdateAxes(tsAxes,ownerView))
            {
                OnAnimationAxesChanged();
            }
        }
        public void OnApplyAxesChange(IDictionary<string, TsTimeAxis> tsAxes)
        {
            if (_animationAxes.ApplyAxesChange(tsAxes))
            {
                OnAnimationAxesChanged();
            }
        }

        /// <summary>
        /// The step count is recomputed before subscribers are told, so handlers see the new
        /// StepsCount.
        /// </summary>
        private void OnAnimationAxesChanged()
        {
            StepsCount=_animationAxes.CreateSteps();
            if (AnimationAxesChanged != null)
            {
                AnimationAxesChanged(this, new EventArgs<AnimationTimeAxes>(_animationAxes));
            }
        }

        public void OnAnimationStateChanged(AnimateState aState)
        {
            AnimationState = aState;
            if (aState == AnimateState.Stop)
            {
                CurrentAnimateInfo = new AnimateInfo(0, _animationAxes);
            }
            if(AnimationStateChanged != null )
            {
                AnimationStateChanged(this, new EventArgs<AnimateState>(aState));
            }
        }

        /// <summary>
        /// Rejects steps outside 1..StepsCount, e.g. step 0 or StepsCount+1 returns false without
        /// raising TimeStepMoved or changing CurrentAnimateInfo.
        /// </summary>
        public bool OnStepMoved(int stepNo1)
        {
            if (_animationAxes == null|| _animationAxes.AnimatedFiles ==null || _animationAxes.AnimatedFiles.Count == 0 || _animationAxes.StepsCount == 0)
                return false;
            if (stepNo1 < 1 || stepNo1 > _animationAxes.StepsCount)
            {
                return false;
            }
            CurrentAnimateInfo= new AnimateInfo(stepNo1, _animationAxes);
            if(TimeStepMoved != null )
            {
                TimeStepMoved(this, new EventArgs<AnimateInfo>(CurrentAnimateInfo));
            }
            return CurrentAnimateInfo.Succeeded;
        }
    }
}
