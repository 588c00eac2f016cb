/*
 * Collects the events of one module and event type and turns them into pipe-delimited text lines.
 * A set is built with the module, event name, priority and optional field labels. Events and
 * per-resource-type expire requests are then added, and getResults emits three header lines, one
 * maintenance line per resource type and then each event's getRecord text. An empty list is
 * returned when neither events nor expire requests were added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace ScanningFramework
{
   public class StandardEventSet
   {
      /// <summary>
      /// getResults writes the member's ToString name, for example "Medium", into the [EVENT-DEF]
      /// line.
      /// </summary>
      public enum Priority { High, Medium, Low, Info, Compromise };
      /// <summary>
      /// Keyed by ResourceType, with "EXPIRE" as each value, so each type yields at most one
      /// maintenance line. The lines come out in Hashtable enumeration order, which need not match
      /// the order of the requests.
      /// </summary>
      private Hashtable htExpireDelete = null;
      private string moduleName = null;
      private ModuleSetting.ModuleType moduleType;
      private string eventName = null;
      private Priority priority;
      /// <summary>
      /// Both constructors create NUM_OPTIONAL_FIELDS slots and start each at "", so unset labels
      /// print as empty fields.
      /// </summary>
      private string[] optFieldLabel = null;
      private List<StandardEvent> events = null;


      public StandardEventSet(string moduleName, ModuleSetting.ModuleType moduleType, string eventName, Priority priority)
      {
         this.moduleName = moduleName;
         this.moduleType = moduleType;
         this.eventName = eventName;
         this.priority = priority;
         htExpireDelete = new Hashtable();
         optFieldLabel = new string[StandardEvent.NUM_OPTIONAL_FIELDS];
         for (int i = 0; i < StandardEvent.NUM_OPTIONAL_FIELDS; i++)
         {
            optFieldLabel[i] = "";
         }

         events = new List<StandardEvent>();
      }

      public StandardEventSet(string moduleName, ModuleSetting.ModuleType moduleType, string eventName, Priority priority,
                              string[] optFieldLabel)
      {
         this.moduleName = moduleName;
         this.moduleType = moduleType;
         this.eventName = eventName;
         this.priority = priority;
         htExpireDelete = new Hashtable();
         this.optFieldLabel = new string[StandardEvent.NUM_OPTIONAL_FIELDS];
         for (int i = 0; i < StandardEvent.NUM_OPTIONAL_FIELDS; i++)
         {
            this.optFieldLabel[i] = "";
         }
         if (optFieldLabel != null)
         {
            int fieldNum = 0;
            // Labels are copied by position. Extra labels beyond NUM_OPTIONAL_FIELDS are ignored,
            // and a shorter array leaves the remaining slots "": for example, two labels fill only
            // slots 0 and 1.
            foreach (string label in optFieldLabel)
            {
               if (fieldNum < StandardEvent.NUM_OPTIONAL_FIELDS)
               {
                  this.optFieldLabel[fieldNum++] = label;
               }
            }
         }
         events = new List<StandardEvent>();
      }

      /// <summary>
      /// fieldNum is 1-based, so 1 writes slot 0. Zero, negative numbers, numbers above
      /// NUM_OPTIONAL_FIELDS or a null label return false and change nothing.
      /// </summary>
      public bool setOptFieldLabel(int fieldNum, string label)
      {
         bool success = false;

         if ((label != null) && (fieldNum > 0) && (fieldNum <= StandardEvent.NUM_OPTIONAL_FIELDS))
         {
            optFieldLabel[fieldNum - 1] = label;
            success = true;
         }
         return success;
      }

      /// <summary>
      /// Returns true in every case. Events keep their insertion order, which getResults preserves.
      /// </summary>
      public bool add(StandardEvent stdEvent)
      {
         bool success = false;


         events.Add(stdEvent);
         success = true;

         return success;
      }

      /// <summary>
      /// Returns true whether the type was newly recorded or already present.
      /// </summary>
      public bool expirePreviousEvents(StandardEvent.ResourceType type)
      {
         bool success = true;

         if (!htExpireDelete.Contains(type))
         {
            htExpireDelete[type] = "EXPIRE";
         }
         return success;
      }

      public List<string> getResults()
      {
         List<string> list = new List<string>();
         if (events.Count > 0 || htExpireDelete.Count > 0)
         {
            // For example, module "m" of type T gives "[MODULE-DEF]|m|T|", using the enum's
            // ToString name.
            list.Add("[MODULE-DEF]|" + moduleName + "|" + moduleType.ToString() + "|");
            list.Add("[EVENT-DEF]|" + eventName + "|" + priority.ToString() + "|");
            string optLabelEntry = "[OPT-LABEL-DEF]|";
            for (int i = 0; i < StandardEvent.NUM_OPTIONAL_FIELDS; i++)
            {
               // A '|' inside a label becomes ':' so it cannot split the line; for example, "a|b"
               // is written as "a:b|".
               optLabelEntry = optLabelEntry + optFieldLabel[i].Replace("|", ":") + "|";
            }
            list.Add(optLabelEntry);
            foreach (DictionaryEntry pair in htExpireDelete)
            {
               StandardEvent.ResourceType rType = (StandardEvent.ResourceType)pair.Key;
               string value = (string)pair.Value;
               list.Add("[EVENT-MAINTENANCE]|" + value + "|" + rType.ToString());
            }
            foreach (StandardEvent se in events)
            {
               list.Add(se.getRecord());
            }
         }

         return list;
      }
   }
}
