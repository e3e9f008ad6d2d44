using UnityEngine;
using UnityEngine.SceneManagement;

public class PacketDrop : MonoBehaviour
{
    #region Inspector Settings

    /// <summary>
    /// the way the drop chance will scale with some values
    /// </summary>
    [SerializeField]
    private DropType scaling;

	[SerializeField, Range(0f, 100f)]
	private float minPercentDrop = 1f;

    [SerializeField,Range(0,100)]
    private float maxPercentDrop = 100f;

    [SerializeField, Range(0, 100)]
    private float maxDropChanceValue = 1f;

    [SerializeField, Range(0, 100)]
    private float minDropChanceValue = 100f;

	/// <summary>
	/// the name of the pooler of item drops
	/// </summary>
	[SerializeField]
	private string dropItemPoolerName;

    #endregion

    #region Private Variables

    /// <summary>
    /// The poooler that holds all of the item drops
    /// </summary>
    private Pooler dropItemPooler;

	#endregion

	//finds the pooler of item drops
	private void Awake()
	{
		// Find returns null when no object has this name; then there is no pooler either.
		dropItemPooler = GameObject.Find(dropItemPoolerName) is GameObject pooler ? pooler.GetComponent<Pooler>() : null;
		if (dropItemPooler == null)
		{
			enabled = false;
		}
	}

	//when disabled by destruction
	void OnDisable()
    {
        //prevents from randomly spawning items on scene termination
        if (!SceneManager.GetActiveScene().isLoaded)
            return;

        // 101 is above any roll from Random.Range(1, 100), so a scaling type other than health or
        // Meter always drops.
        float dropOdd = 101;
        //health drop
        if (scaling == DropType.Health)
        {
            dropOdd = GetOdds(GameInfo.Instance.currentHealth);
        }
        //meter drop
        if (scaling == DropType.Meter)
        {
            dropOdd = GetOdds(GameInfo.Instance.currentMeter);
        }
        //stochastic method
        if (Random.Range(1f, 100f) <= dropOdd || dropOdd > 100)
        {
            // Get returns null when the pool is used up and cannot expand.
            if (dropItemPooler != null && dropItemPooler.Get() is GameObject drop)
			{
                // Places the drop 1 to 10 units from this object in a random direction, so several
                // drops do not stack on one point.
                drop.transform.position = gameObject.transform.position + Random.insideUnitSphere * Random.Range(1f, 10f);
			}	     
        }
    }

    /// <summary>
    /// caluclations that results in the percent probability of an item drop
    /// </summary>
    /// <param name="normalizedValue">raw value from 0-1 determines the dropchanceValue and linear interpolation of the percents</param>
    /// <returns>a value from 0-100 which is the percent chance of receiving a drop</returns>
    private float GetOdds(float normalizedValue)
    {
        //formua to make percent drop normalized for minDropsChanceValue and maxDropChanceValue
        float positionVal = ((normalizedValue * (maxDropChanceValue - minDropChanceValue) + minDropChanceValue) / 100f);

        // Lerp clamps positionVal to 0-1. With the defaults (min value 100, max value 1), a
        // normalized value of 0 gives 1.0 and the max percent, and 1 gives 0.01, near the min
        // percent.
        return Mathf.Lerp(minPercentDrop, maxPercentDrop, positionVal);
    }
}
