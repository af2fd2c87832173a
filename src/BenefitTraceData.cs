/*
 * Plain data holder with five public lists of integer ids and no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;


public class BenefitTraceData
{
    public List<int> buildings;
    public List<int> equipments;
    public List<int> gems;
    public List<int> skills;
    public List<int> tech;
}
