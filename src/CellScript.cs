/*
 * Base for table rows, holding the row index and a prepared flag.
 */
using UnityEngine;

public class CellScript : MonoBehaviour
{
  public int index { get; protected set; }

  protected bool prepared;
	
  protected virtual void Prepare ()
  {
    prepared = true;
  }
}
