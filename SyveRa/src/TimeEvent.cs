/*
 * Holds a list of actions together with an execute time and a name. Execute runs the actions in
 * the order they were added, starting with the one passed to the constructor; nothing here checks
 * the time.
 */
using System;
using System.Collections.Generic;
namespace SyveRa
{
  public class TimeEvent : ITimeEvent
  {

    private List<Action> m_actions = new List<Action>();

    protected float m_executeTime;
    public void AddAction(Action action)
    {
      m_actions.Add(action);
    }

    public float ExecuteTime
    {
      get { return m_executeTime;}
      set { m_executeTime = value;}
    }


    protected string m_name;

    public string Name
    {
      get { return m_name; }
      set { m_name = value; }
    }

    public TimeEvent (float executionTime, Action  action)
    {
      m_executeTime = executionTime;
      m_actions.Add(action);
    }
    public void Execute()
    {
      foreach(Action item in m_actions)
      {
        item.Invoke();
      }
    }                             
  }
}
