/*
 * A sequence entry holding one command name in an input field; configure fills it and
 * getConfigName reads it back for SequenceManager's command list.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class ConfigCommandModule : Module
{
    public TMP_InputField commandInputField;

    public override void configure(string name)
    {
        commandInputField.text = name;
    }

    public string getConfigName()
    {
        return commandInputField.text;
    }
}
