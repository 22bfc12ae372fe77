using UnityEngine;

/// <summary>
/// The purpose of this class is just for convenience during development.
/// It stands up a testing dataset, which in the final product will be
/// a Json file.
/// </summary>
public class DataFactory : MonoBehaviour {

    public IdleRpgModel Model;

    /// <summary>
    /// Returns the inspector-assigned model itself, not a copy, so loaders mutate this instance.
    /// </summary>
    public IdleRpgModel BuildTestData() {
        return Model;
    }
}
