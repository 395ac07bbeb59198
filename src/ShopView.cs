/*
 * A Panel subclass that adds no behavior; its constructor is empty.
 */
using UnityEngine;

public class ShopView : Panel
{
   
    public ShopView()
    {
       
    }
}
