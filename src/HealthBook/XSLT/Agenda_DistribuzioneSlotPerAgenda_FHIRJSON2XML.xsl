<!-- Agenda cloud, FHIR calendar, DistribuzioneSlotPerAgenda: the month's Appointment/$slotSummary to GIORNI/GIORNO, the days with slots. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <GIORNI>
      <xsl:for-each select="LISTA_ELEMENTI/ELEMENTO/parameter[name='day']">
        <GIORNO data="{part[name='date']/valueDate}" totale="{part[name='total']/valueInteger}" appuntamenti="{part[name='booked']/valueInteger}" liberi="{part[name='free']/valueInteger}" />
      </xsl:for-each>
    </GIORNI>
  </xsl:template>
</xsl:stylesheet>
