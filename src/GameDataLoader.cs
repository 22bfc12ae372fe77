using System;
using System.Collections;
using System.Text;
using System.Threading;
using UniRx;
using UnityEngine;

public static class GameDataLoader {

    const string saveGameKey = "SaveGame";

    /// <summary>
    /// Not supported; returns null, so callers must use the parameterless Load.
    /// </summary>
    public static IObservable<IdleRpgModel> Load(string dataFileName) {

        Debug.LogError("Loading by data file not yet supported.");
        return null;
    }

    public static IObservable<IdleRpgModel> Load() {

        // A saved game takes priority over the starting dataset.
        if (PlayerPrefs.HasKey(saveGameKey)) {
            return Observable.FromCoroutine<IdleRpgModel>((observer, cancellationToken) => LoadSavedData(observer, cancellationToken));
        }

        return Observable.FromCoroutine<IdleRpgModel>((observer, cancellationToken) => LoadInitialData(observer, cancellationToken));
    }

    public static void Save(IdleRpgModel model) {
        var data = model.GetSaveData();

        // Save data is serialized as JSON into one PlayerPrefs string under saveGameKey.
        var json = LitJson.JsonMapper.ToJson(data);
        PlayerPrefs.SetString(saveGameKey, json);
    }

    public static IEnumerator LoadInitialData(IObserver<IdleRpgModel> observer, CancellationToken cancellationToken) {
        // Needs a DataFactory in the scene, or FindObjectOfType returns null and this throws.
        var model = GameObject.FindObjectOfType<DataFactory>().BuildTestData();
        
        // Fake loading transition, in case we need it for something like modding or other stuff.
        yield return new WaitForSeconds(1f);

        model.Init();

        observer.OnNext(model);
        observer.OnCompleted();
    }

    public static IEnumerator LoadSavedData(IObserver<IdleRpgModel> observer, CancellationToken cancellationToken) {

        // Workaround for generation issues
        var model = GameObject.FindObjectOfType<DataFactory>().BuildTestData();

        // Get the data
        var json = PlayerPrefs.GetString(saveGameKey);
        // Save data is parsed before the wait, unlike the initial path which waits before Init.
        var data = LitJson.JsonMapper.ToObject<SaveData>(json);

        // Initialize the model and load up any save data to overwrite default stats
        model.Init(data);

        // Fake loading transition, in case we need it for something like modding or other stuff.
        yield return new WaitForSeconds(1f);

        observer.OnNext(model);
        observer.OnCompleted();
    }
}
