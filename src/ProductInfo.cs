/*
 * Describes shop items and a catalogue that finds them by key, index or prefab, with neighbour
 * lookups that wrap around the list for cycling through items. A failed lookup throws a
 * UnityException rather than returning null.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Product
{
    public string key;

    public int price;

    public bool isBought;

    public GameObject prefab;
}

[System.Serializable]
public class ProductInfo
{
    public List<Product> products;

    public ProductInfo()
    {
        products = new List<Product>();
    }

    /// <summary>
    /// Returns the key of the first bought product parsed as an integer, or -1 if none is bought;
    /// int.Parse throws for a key that isn't a whole number.
    /// </summary>
    public int CheckIfAnyBought()
    {
        foreach(var product in products)
        {
            if(product.isBought)
            {
                return int.Parse(product.key);            
            }
        }
        return -1;
    }

    public int Count()
    {
        return products.Count;
    }

    public Product GetProduct(string key)
    {
        int index = products.FindIndex(x => x.key == key);

        if(index >= 0)
        {
            return products[index];
        }
        else
        {
            throw new UnityException("Product not found. Key: " + key);
        }
    }
    
    public int GetIndexOf(Product product)
    {
        int index = products.IndexOf(product);

        if(index >= 0 && index < products.Count)
        {
            return index;
        }
        else
        {
            throw new UnityException("Index of product not found.");
        }
    }

    public int GetIndexOf(GameObject prefab)
    {
        // Matches the first product whose prefab name is contained in the given object's name, so
        // an instance named "Sledge(Clone)" finds the product whose prefab is "Sledge"; a prefab
        // name that is part of a longer one can match first if it comes earlier in the list.
        int index = products.FindIndex(x => prefab.name.Contains(x.prefab.name) || prefab.name == x.prefab.name);

        if(index >= 0 && index < products.Count)
        {
            return index;
        }
        else
        {
            throw new UnityException("Index of product not found. Prefab name: " + prefab.name);
        }
    }

    public Product GetProduct(int index)
    {
        if(index >= 0 && index < products.Count)
        {
            return products[index];
        }
        else
        {
            throw new UnityException("Product not found: index out of range (index = " + index + ").");
        }
    }

    /// <summary>
    /// Wraps around: with three products, the product left of the first one is the third.
    /// </summary>
    public Product GetLeft(string key)
    {
        int index = products.FindIndex(x => x.key == key);

        if(index >= 0)
        {
            index--;
            if(index < 0)
            {
                index = products.Count - 1;
            }
            return products[index];
        }
        else
        {
            throw new UnityException("Product not found. Key: " + key);
        }
    }

    /// <summary>
    /// Uses the index directly, with no key lookup; index 0 wraps to the last product.
    /// </summary>
    public Product GetLeft(int index)
    {
        if(index >= 0)
        {
            index--;
            if(index < 0)
            {
                index = products.Count - 1;
            }
            return products[index];
        }
        else
        {
            throw new UnityException("Product not found: index less then zero.");
        }
    }
    /// <summary>
    /// Mirror of GetLeft: with three products, the product right of the third one is the first.
    /// </summary>
    public Product GetRight(string key)
    {
        int index = products.FindIndex(x => x.key == key);

        if(index >= 0)
        {
            index++;
            if(index >= products.Count)
            {
                index = 0;
            }
            return products[index];
        }
        else
        {
            throw new UnityException("Product not found. Key: " + key);
        }
    }

    /// <summary>
    /// With three products, index 2 wraps to index 0.
    /// </summary>
    public Product GetRight(int index)
    {
        if(index >= 0)
        {
            index++;
            if(index >= products.Count)
            {
                index = 0;
            }
            return products[index];
        }
        else
        {
            throw new UnityException("Product not found: index less then zero.");
        }
    }
}
