/*
 * Holds the drink and fruit tables set in the inspector and the coin reward for each ad. It also
 * defines DataSave, the serializable progress record with each drink's lock state, its locked
 * fruit indices and the coin balance.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataBase : MonoBehaviour {

    [System.Serializable]
    public class Drink {
        public string name;
        public Color color;
        public string fruitID;
        public int fruitCount;
    }
    public List<Drink> drinks;

    [System.Serializable]
    public class Fruit {
        public string name;
        public int cost;
        public List<GameObject> prefabObjList;
    }
    public List<Fruit> fruit;

    [Header("Данные и объекты")]
    public int coinForAds=30;
}

[System.Serializable]
public class DataSave {
    public List<DrinkLock> drinkLockList;

    [System.Serializable]
    public class DrinkLock {
        public bool isLock;
        /// <summary>
        /// These are indices into DataBase.fruit. On first launch the list gets every fruit whose
        /// cost is non-zero.
        /// </summary>
        public List<int> lockFruitId;
        public DrinkLock (bool isLock, List<int> lockFruitId) {
            this.isLock=isLock;
            this.lockFruitId=lockFruitId;
        }
    }

    public int coin;
}
