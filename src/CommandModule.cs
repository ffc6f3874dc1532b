/*
 * A sequence entry whose dropdown lists command names read from the commandList of the
 * SequenceManager on the main camera. configure rebuilds the list and then selects a name.
 * getCommand returns the selected option's text, which SequenceManager writes out as a C line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class CommandModule : Module
{
    public TMP_Dropdown dropdown;

    private void Start()
    {
        populateList();
    }

    public override void configure(string command)
    {
        populateList();
        // Linear search for the option whose text equals command. With no match, index ends equal
        // to Count and falls back to the first option: for example, a name missing from three
        // options leaves index 3, which becomes 0.
        int index = 0;
        foreach (TMP_Dropdown.OptionData data in dropdown.options)
        {
            if (data.text == command)
            {
                break;
            }
            index++;
        }
        if (index == dropdown.options.Count)
        {
            index = 0;
        }
        dropdown.value = index;
    }

    public void populateList()
    {
        List<string> commands = Camera.main.GetComponent<SequenceManager>().commandList;
        dropdown.options.Clear();
        foreach(string s in commands)
        {
            dropdown.options.Add(new TMP_Dropdown.OptionData(s));
        }
        // An empty command list still gets one placeholder option, so after this the options are
        // never empty and getCommand has an entry to read.
        if(dropdown.options.Count == 0)
        {
            dropdown.options.Add(new TMP_Dropdown.OptionData("No Command"));
        }
        // Setting an unchanged value leaves the caption as it was, so it is shown from the new
        // options here.
        dropdown.RefreshShownValue();
    }

    public string getCommand()
    {
        return dropdown.options[dropdown.value].text;
    }
}
