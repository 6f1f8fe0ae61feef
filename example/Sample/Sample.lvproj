<?xml version="1.0" encoding="utf-8"?>
<Project Type="Project">
  <Item Name="My Computer" Type="My Computer">
    <Item Name="Main.vi" Type="VI" URL="Main.vi"/>
    <Item Name="Helpers" Type="Folder">
      <Item Name="Helper.vi" Type="VI" URL="Helpers/Helper.vi"/>
    </Item>
    <Item Name="Widget.lvclass" Type="LVClass" URL="Widget/Widget.lvclass"/>
    <Item Name="Build Specifications" Type="Build">
      <Item Name="My PPL" Type="Packed Library"/>
    </Item>
  </Item>
</Project>
