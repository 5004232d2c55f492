/*
 * Drives animation for one view from a background thread that the constructor starts and nothing
 * stops. Every 10 ms the loop first removes temporary objects queued by AddToRemoveList or
 * AddAllObjectsToRemoveList. It then asks each animated object on the page and among its temporary
 * objects to advance. When anything changed, it repaints the view at most once per 100 ms. Removal
 * and repainting go through the view's Invoke when called off its thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using EldeVel.Configuration;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Controller
{
  /// <summary>
  /// Provides Animation States for objects that implement this functionality.
  /// </summary>
  public sealed class AnimationTimer : IAnimationTimer
  {
    /// <summary>
    /// Object list to be removed on next animation step
    /// </summary>
    private readonly List<ObjectWithProperties> m_tmpObjectsToRemove;

    /// <summary>
    /// Animation thread
    /// </summary>
    private readonly Thread m_animationThread;
    /// <summary>
    /// Refference to current view
    /// </summary>
    private readonly IView m_view;
    /// <summary>
    /// Set by PauseAnimation and ResumeAnimation and read on each animation pass.
    /// </summary>
    private bool m_paused;

    /// <summary>
    /// Default constructor
    /// </summary>
    public AnimationTimer(IView view)
    {
      m_view = view;
      m_paused = false;
      m_tmpObjectsToRemove = new List<ObjectWithProperties>();
      // IsBackground lets the process exit while this endless loop is still running.
      m_animationThread = new Thread(AnimationThreadStart) { IsBackground = true, Name = "AnimationThread" };
      m_animationThread.Start();
    }

    /// <summary>
    /// Adds all objects from current view which has
    /// IAnimated.IsAnimated=true and IAnimated.IsTemporary=true to removal list
    /// </summary>
    public void AddAllObjectsToRemoveList()
    {
      // Searches only the page's temporary objects, including members of groups and temporary
      // selections among them.
      IEnumerable<IAnimated> allAniObjs = FindAnimatedObjects(m_view.Page.TemporaryObjects);
      foreach (IAnimated obtmp in allAniObjs)
      {
        // The Contains check keeps each object queued only once.
        if (!m_tmpObjectsToRemove.Contains((ObjectWithProperties)obtmp))
          m_tmpObjectsToRemove.Add((ObjectWithProperties)obtmp);
      }
    }

    /// <summary>
    /// Adds temp object to removal list
    /// </summary>
    /// <param name="tmpObject"></param>
    public void AddToRemoveList(IAnimated tmpObject)
    {
      // The argument must be an ObjectWithProperties, or the cast throws; duplicates are ignored.
      var objWithProps = (ObjectWithProperties)tmpObject;
      if (!m_tmpObjectsToRemove.Contains(objWithProps))
        m_tmpObjectsToRemove.Add(objWithProps);
    }

    /// <summary>
    /// Pauses the animation
    /// </summary>
    public void PauseAnimation()
    {
      m_paused = true;
    }

    /// <summary>
    /// Resumes the animation
    /// </summary>
    public void ResumeAnimation()
    {
      m_paused = false;
    }

    /// <summary>
    /// Call animation method for all IAnimated objects in collection
    /// </summary>
    /// <param name="collection"></param>
    /// <returns></returns>
    private bool AnimateCollection(IEnumerable<ObjectWithProperties> collection)
    {
      var redrawed = false;
      IEnumerable<IAnimated> animatedObjs = FindAnimatedObjects(collection);

      foreach (IAnimated obj in animatedObjs)
      {
        // While paused, objects whose CanBePaused is false keep animating.
        if (m_paused && obj.CanBePaused) continue;

        // The |= still calls Animate on every object after one has reported a redraw; true from
        // any of them makes the result true.
        redrawed |= obj.Animate(this);
      }
      return redrawed;
    }

    /// <summary>
    /// Starts the animation loop with a deley of 10ms
    /// </summary>
    private void AnimationThreadStart()
    {
      // DateTime ticks are 100 ns, so the 1000000 step below is 100 ms.
      var lastUpdTime = 0L;
      var needUpdate = false;
      while (true)
      {
        // Page is read again on each pass, so a page switch moves animation to the new page; a
        // null page skips everything but the sleep.
        Page currentSlide = m_view.Page;
        if (currentSlide != null)
        {
          // Removal runs before animating, so queued objects are not advanced again. The queue is
          // cleared after the removal call returns.
          if (m_tmpObjectsToRemove.Count > 0)
          {
            RemoveTemporaryObjects(m_tmpObjectsToRemove);
            m_tmpObjectsToRemove.Clear();
            needUpdate = true;
          }
          // The page collection is enumerated under its lock, and skipped when
          // AnimatedObjectsCount is zero.
          lock (currentSlide.ObjectsCollectionLock)
          {
            if (currentSlide.AnimatedObjectsCount > 0)
              needUpdate |= AnimateCollection(currentSlide);
          }
          // Temporary objects are animated on every pass, outside the page lock.
          needUpdate |= AnimateCollection(currentSlide.TemporaryObjects);
          if (needUpdate)
          {
            var time = DateTime.Now.Ticks;
            // Repaints are throttled. After a repaint at tick 0, a change at 50 ms waits for the
            // first pass at or after 100 ms, and needUpdate stays true meanwhile so the change is
            // not lost.
            if (time >= lastUpdTime + 1000000)
            {
              UpdateView();
              needUpdate = false;
              lastUpdTime = time;
            }
          }
        }
        Thread.Sleep(10);
      }
    }

    /// <summary>
    /// Searches for animated object based on the collection download from the repository
    /// </summary>
    /// <param name="allObjs"></param>
    /// <returns></returns>
    private IEnumerable<IAnimated> FindAnimatedObjects(IEnumerable<ObjectWithProperties> allObjs)
    {
      // Recurses into Group and TemporarySelection containers. An animated container is added
      // first, followed by its animated members.
      var animatedObjects = new List<IAnimated>();
      foreach (ObjectWithProperties objWithProps in allObjs)
      {

        if (objWithProps is IAnimated && ((IAnimated)objWithProps).IsAnimated)
        {
          animatedObjects.Add((IAnimated)objWithProps);
        }
        if (objWithProps is Group || objWithProps is TemporarySelection)
        {
          var container = (BaseContainerObject)objWithProps;
          // Each container's lock is held while its members are enumerated.
          lock (container.ObjectsCollectionLock)
          {
            animatedObjects.AddRange(FindAnimatedObjects(container));
          }
        }
      }
      return animatedObjects;
    }

    private delegate void RemoveObjectsCallback(IView view, IEnumerable<ObjectWithProperties> objects);

    /// <summary>
    /// Removes attached from the screen temporary objects given as a list
    /// </summary>
    /// <param name="tmpObjects"></param>
    private void RemoveTemporaryObjects(IEnumerable<ObjectWithProperties> tmpObjects)
    {
      // Removal changes the page's objects, so off the view's thread it goes through
      // m_view.Invoke.
      if (m_view.InvokeRequired)
      {
        var d = new RemoveObjectsCallback(((view, objects) => view.Page.RemoveTemporaryObjects(objects)));
        m_view.Invoke(d, m_view, tmpObjects);
      }
      else
      {
        m_view.Page.RemoveTemporaryObjects(tmpObjects);
      }
    }

    private delegate void UpdateViewCallback(IView view);

    /// <summary>
    /// Updates the currnet view
    /// </summary>
    private void UpdateView()
    {
      try
      {
        if (m_view.InvokeRequired)
        {
          var d = new UpdateViewCallback(
            delegate(IView control)
            {
              control.Invalidate();
              // Off the view's thread, Update follows Invalidate only in FingerPaint mode. A call
              // made on the view's thread always does both.
              if (GlobalSettings.AppType == GlobalSettings.ApplicationType.FingerPaint)
              {
                //Just Invalidate() - is not enough because OnPaint refresh
                //work lately :(
                control.Update();
              }
            });
          m_view.Invoke(d, m_view);
        }
        else
        {
          m_view.Invalidate();
          m_view.Update();
        }
      }
      catch (IndexOutOfRangeException ex)
      {
        // Only these two exception types are caught and reported; any other exception propagates
        // to the caller.
        ExceptionService.Instance.HandleException("Failed to update view.", ex);
      }
      catch (InvalidOperationException ex)
      {
        ExceptionService.Instance.HandleException("Failed to update view.", ex);
      }
    }
  }
}
