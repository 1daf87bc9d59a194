/*
 * Holds one field character as a serializable record. The ID, position X/Y and facing direction
 * come from the constructor or from set, while enemy movement, power and agility are set freely
 * through properties.
 */
using System;
using Samurai.App.Common;

namespace Samurai.App.Field
{
  [Serializable]
  public class cFieldCharaInfo
  {
    private int m_ID;
    private int m_X;
    private int m_Y;
    private eDir m_Dir;
    private eEnemyMove m_EnemyMove;
    private int m_Power;
    private int m_Agility;

    public cFieldCharaInfo()
    {
    }
    /// <summary>
    /// The parameterless constructor leaves every field at its default, so the ID is 0, not -1.
    /// </summary>
    public cFieldCharaInfo(int _id, int _x, int _y, eDir _dir)
    {
      m_ID = _id;
      m_X = _x;
      m_Y = _y;
      m_Dir = _dir;
    }
    // 読取専用プロパティ
    public int ID { get { return m_ID; } }
    public int X { get { return m_X; } }
    public int Y { get { return m_Y; } }
    public eDir Dir { get { return m_Dir; } }

    public eEnemyMove EnemyMove
    {
      get { return m_EnemyMove; }
      set { m_EnemyMove = value; }
    }
    
    public int Power
    {
      get { return m_Power; }
      set { m_Power = value; }
    }
    public int Agility
    {
      get { return m_Agility; }
      set { m_Agility = value; }
    }

    /// <summary>
    /// Moves and turns the character but leaves its ID unchanged.
    /// </summary>
    public void  set(int _x, int _y, eDir _dir)
    {
      m_X = _x;
      m_Y = _y;
      m_Dir = _dir;
    }

    public void erase()
    {
      // Marks the record by setting the ID to -1 only; position, direction and stats keep their
      // values.
      this.m_ID = -1;
    }
  }
}
